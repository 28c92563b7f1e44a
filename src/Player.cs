/*
 * Models one combatant during a round: movement, slashes, thrusts, parries, spell casting, stat
 * and status effects, health, score and drawing. StartRound builds the sprites, effects, stats and
 * abilities, and must run before Update or Draw, because nearly every member reads playerSprite,
 * WeaponSprite, statusList or the stat lists it creates. Each frame, Update counts down the
 * timers, runs status-driven auras and periodic stat ticks, and advances movement and the state
 * machine kept in the sprite's PlayerState. New visual effects go into EffectsToAdd. Input arrives
 * through TryMove, TryAttack, TryThrust, BeginCasting and DoTechnique, while hits arrive through
 * Struck, which routes each change to ChangeStat and ChangeHealth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Grand_Class_Melee
{
	/// <summary>
	/// Timers here count down by the elapsedTime passed to Update. Durations given in seconds, such
	/// as cast times, cooldowns and timed stats, are multiplied by 1000 before they are stored in
	/// or compared with these timers.
	/// </summary>
	public class Player
	{
		/// <summary>
		/// Per-round tallies, indexed by casting a ScoringMetric to int. StartRound replaces the
		/// array. ChangeHealth adds damage and kills to the damage source's array, and TryDie and
		/// Live write deaths and survived.
		/// </summary>
		public int[] score = new int[4];
		/// <summary>
		/// True for every instance except CPUPlayer ones. It gates the achievement checks inside
		/// Attack and Speed.
		/// </summary>
		public bool IsHuman { get { return !(this is CPUPlayer); } }

		public int Score(ScoringMetric scoringType)
		{
			return score[(int)scoringType];
		}

		/// <summary>
		/// Recreated by StartRound. ChangeHealth passes it the old and new health whenever health
		/// actually moves.
		/// </summary>
		public PlayerHealthbar healthBar;

		// ============================================
		// ========= GAME LOGIC =====================
		// ========================================

		#region Game Logic

		#region Sprites

		private PlayerSprite playerSprite;

		/// <summary>
		/// Hitbox, PlayerState, Position and Direction all forward to playerSprite, so StartRound
		/// must have created the sprite before any of them is used.
		/// </summary>
		public Rectangle Hitbox { get { return playerSprite.Hitbox; } }

		public WeaponSprite WeaponSprite { get; protected set; }

		/// <summary>
		/// During a thrust the weapon sprite's thrust hitbox is used; every other state uses its
		/// normal hitbox.
		/// </summary>
		public Rectangle WeaponHitBox
		{
			get
			{
				Rectangle ret = WeaponSprite.Hitbox;

				if (PlayerState == Grand_Class_Melee.PlayerState.Thrust)
					ret = WeaponSprite.Hitbox_Thrust;

				return ret;
			}
		}

		private Effect shimmerShellSprite, halfShellSprite, spikeShellSprite;
		private Effect slowAuraSprite, healingAuraSprite, damageAuraSprite;
		private Effect haloSprite;
		private Effect dukkhaSprite;
		public Effect waterMove;
		public Effect grassMove;
		private int slowMoveTimer;

		/// <summary>
		/// Builds a fresh list on each read holding all eight status-effect sprites, including any
		/// that are still null. Callers must skip the nulls, as TryDie does.
		/// </summary>
		private List<Effect> AllSprites
		{
			get
			{
				return new List<Effect>
                {
					shimmerShellSprite,
					halfShellSprite,
					spikeShellSprite,
					haloSprite,
					slowAuraSprite,
					healingAuraSprite,
					damageAuraSprite,
					dukkhaSprite
                };
			}
		}
		#endregion

		#region Terrain

		private bool isGrass;

		/// <summary>
		/// Swaps the grass-move effect's texture only when the flag flips, so repeated calls with
		/// the same value leave the texture alone. The snare variant is chosen while
		/// Terrain.IsTangled holds, and leaving grass clears the texture.
		/// </summary>
		public void IsGrass(bool isGrass)
		{
			if (this.isGrass != isGrass)
			{
				if (isGrass)
				{
					if (Terrain.IsTangled)
						grassMove.Texture = TextureManager.GetGrassMoveTexture(TerrainType.grassmove_wildsnare);
					else
						grassMove.Texture = TextureManager.GetGrassMoveTexture(TerrainType.grassmove);
				}
				else
				{
					grassMove.Texture = null;
				}
			}
			this.isGrass = isGrass;
		}

		public bool isWater;

		/// <summary>
		/// Same transition-only texture swap as IsGrass, applied to the water-move effect. The
		/// texture still comes from GetGrassMoveTexture, using the water terrain types.
		/// </summary>
		public void IsWater(bool isWater)
		{
			if (this.isWater != isWater)
			{
				if (isWater)
				{
					if (Terrain.IsTangled)
						waterMove.Texture = TextureManager.GetGrassMoveTexture(TerrainType.wildsnare_watermove);
					else
						waterMove.Texture = TextureManager.GetGrassMoveTexture(TerrainType.watermove);
				}
				else
				{
					waterMove.Texture = null;
				}
			}
			this.isWater = isWater;
		}

		#endregion

		#region State Dependant Variables

		protected System.Random random;

		PlayerIndex playerIndex;
		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
			set { playerIndex = value; }
		}
		ControllerType playType;
		public ControllerType ControllerType
		{
			get { return playType; }
			set { playType = value; }
		}

		/// <summary>
		/// The state is stored on playerSprite, so sprite animation code can change it between
		/// reads. Update captures it before UpdateAnimation to detect such changes.
		/// </summary>
		public PlayerState PlayerState
		{
			get { return playerSprite.PlayerState; }
			set { playerSprite.PlayerState = value; }
		}
		public bool NotDead
		{
			get { return PlayerState != PlayerState.Dead && PlayerState != PlayerState.Dying; }
		}
		public bool IsAttacking { get { return (PlayerState == PlayerState.Attacking || PlayerState == PlayerState.Thrust || PlayerState == PlayerState.PhysicalAbility) && !IsJumping; } }
		public bool IsParrying { get { return PlayerState == PlayerState.Parry && !IsJumping; } }
		/// <summary>
		/// Airborne means Position.Z is above zero. The jump techniques lift Z to .001 so this
		/// turns true at once, and the movement step in Update lands the player when Z drops below
		/// zero.
		/// </summary>
		public bool IsJumping { get { return Position.Z > 0; } }

		Technique currentTechnique;
		private int moveTimer;
		private int thrustCooldown;
		private int heroismTimer;
		private int lifeGroundTimer;
		private int strikeTimer;
		private int haloTimer;
		private int struckTimer;
		private int blinkingTimer;
		private int hallowedBlowTimer;
		private int physicalAbilityTimer1;
		private int physicalAbilityTimer2;
		private bool shouldBlinkAfterStruck;
		private int healTimer;

		/// <summary>
		/// Idle is refused while casting, finishing a cast, thrusting or using a technique, and
		/// while moveTimer is still running. This lets queued movement play out before TryIdle
		/// clears MovementVector.
		/// </summary>
		public bool CanIdle
		{
			get { return (PlayerState != PlayerState.Casting && PlayerState != PlayerState.FinishCast && PlayerState != PlayerState.Thrust && PlayerState != PlayerState.PhysicalAbility && CanMove && !(moveTimer > 0)); }
		}
		/// <summary>
		/// A cast in progress can be interrupted by an attack only once its moveTimer has run out.
		/// Any of the three stun statuses blocks attacking.
		/// </summary>
		public bool CanAttack
		{
			get { return ((PlayerState == PlayerState.Idle || PlayerState == PlayerState.Walking || PlayerState == PlayerState.Strafing || (PlayerState == PlayerState.Casting && moveTimer <= 0)) && !StatusList.Contains(Status.Stun) && !StatusList.Contains(Status.Selfstun) && !StatusList.Contains(Status.ClockShock)); }
		}
		/// <summary>
		/// Unlike CanAttack, this allows FinishCast, and only Stun blocks it; Selfstun and
		/// ClockShock still allow movement.
		/// </summary>
		public bool CanMove
		{
			get { return ((PlayerState == PlayerState.Idle || PlayerState == PlayerState.FinishCast || PlayerState == PlayerState.Walking || PlayerState == PlayerState.Strafing || (PlayerState == PlayerState.Casting && moveTimer <= 0)) && !StatusList.Contains(Status.Stun)); }
		}
		public bool CanCast
		{
			get { return (NotDead && (PlayerState == PlayerState.Idle || PlayerState == PlayerState.Walking || PlayerState == PlayerState.Strafing) && !StatusList.Contains(Status.Stun) && !StatusList.Contains(Status.Selfstun) && !StatusList.Contains(Status.ClockShock)); }
		}
		/// <summary>
		/// A swing can strike only after its strikeTimer has counted down. ForceAttack sets that
		/// timer to 60 and TryThrust to 30, which pushes the hit later into the animation.
		/// </summary>
		public bool CanStrike { get { return (IsAttacking && !(strikeTimer > 0)); } }
		public bool CanBeParried
		{
			get { return PlayerState != PlayerState.PhysicalAbility; }
		}
		/// <summary>
		/// Deflecting needs the Deflect status plus an attack that has reached its striking point.
		/// </summary>
		public bool CanDeflect { get { return StatusList.Contains(Status.Deflect) && IsAttacking && CanStrike; } }

		#endregion

		#region Static Variables

		private int attack;
		private float speed;
		/// <summary>
		/// Upper cap on Speed. It is also the factor that turns Speed into per-frame distance in
		/// Update and TryMove.
		/// </summary>
		const double basespeed = 3.1;

		public Job Job { get; set; }
        public Ability Ability_Primary { get; protected set; }
        public Ability Ability_Secondary { get; protected set; }
        public List<Ability> PreviousAbilities { get; protected set; }
		/// <summary>
		/// Chosen by IsCastingPrimary, which BeginCasting sets before it reads cooldown and cast
		/// time. Update activates whichever ability the flag names when the cast completes.
		/// </summary>
		private Ability CastingAbility
		{
			get { if (IsCastingPrimary) return Ability_Primary; else return Ability_Secondary; }
		}

		public bool IsCastingPrimary { get; set; }
		protected int AbilityCount { get { return PreviousAbilities.Count; } }
		/// <summary>
		/// Divisor Struck uses to lengthen knockback for heavier hits; the worked example is in
		/// Struck.
		/// </summary>
		const float damagecut = 6f;
		#endregion

		#region Dynamic Variables
        
        /// <summary>
        /// Cast timers count down only while Casting. Cooldown timers count down until they pass
        /// -250, and any value at or below zero lets BeginCasting start the ability.
        /// </summary>
        public int Casttime_timer_primary { get; set; }
        public int Cooldown_timer_primary { get; set; }

        public int Casttime_timer_secondary { get; set; }
        public int Cooldown_timer_secondary { get; set; }
        
		/// <summary>
		/// Facing requested while turning was not allowed. Update applies it once movement is
		/// possible again. Attacks, thrusts, casts and HallowedBlow discard it.
		/// </summary>
		Direction? nextDirection;
		/// <summary>
		/// Effect names that StartRound derives from each ability's CastFlashType. An empty string
		/// means no flash, which CastFlash checks before spawning anything.
		/// </summary>
		private string primaryCastFlash = "", secondaryCastFlash = "";

		#endregion

		#region Attribute Accessors
		StatusList statusList;
		List<TimedStat> timedStatChanges;
		/// <summary>
		/// Stat changes without a duration, kept for the whole round. Attack and Speed fold them in
		/// with the timed ones.
		/// </summary>
		List<TimedStat> perminantStatChanges;

		public double Stamina { get; protected set; }
		public double Health { get; protected set; }

		/// <summary>
		/// Health is capped at Stamina but has no floor. Example: Health 5, Stamina 6, change +3
		/// gives 6 and a recorded change of 1; change -2 from 5 gives 3 and adds 2 to the source's
		/// damage_done. Any nonzero change that leaves Health at or below zero adds a kill to the
		/// source. The health bar is told only when Health actually moved.
		/// </summary>
		public void ChangeHealth(double change, PlayerIndex damageSource)
		{
			double oldHealth = Health;
			Health = Math.Min(Health + change, Stamina);
			double healthChange = Math.Abs(oldHealth - Health);
			if (healthChange != 0)
			{
				if (change < 0)
				{
					PlayerManager.Player(damageSource).score[(int)ScoringMetric.damage_done] += (int)healthChange;
				}
				if (Health <= 0)
				{
					PlayerManager.Player(damageSource).score[(int)ScoringMetric.kills]++;
				}
				healthBar.HealthChange(oldHealth, Health, Stamina, Stamina);
			}
		}

		/// <summary>
		/// NotDead guards the whole method, so repeated calls during Dying or Dead do nothing and
		/// deaths is counted once. Death-trigger abilities fire before the sprites are cleared.
		/// While Resurrect is held, the aura and shell sprites are kept for the revival that Update
		/// performs.
		/// </summary>
		public void TryDie()
		{
			if (NotDead)
			{
				SoundManager.PlaySound(GameSound.Death);
				PlayerState = PlayerState.Dying;
				blinkingTimer = 0;
				struckTimer = 0;


				// Clears any volley queued by AddArrow so a dying player fires no more arrows.
				arrowsToShoot = 0;
				
				if (Ability_Primary.Trigger == Trigger.Death)
					Ability_Primary.Activate(PlayerIndex, true);
				if (Ability_Secondary.Trigger == Trigger.Death)
					Ability_Secondary.Activate(PlayerIndex, false);

				if (!StatusList.Contains(Status.Resurrect))
				{
					foreach (var sprite in AllSprites)
					{
						if (sprite != null)
						{
							sprite.ToBeDeleted = true;
						}
					}
				}
				score[(int)ScoringMetric.deaths]++; // # of deaths					
				score[(int)ScoringMetric.survived] = 0; // appears dead
			}
		}

		/// <summary>
		/// Called from the Resurrect branch of Update. Live itself leaves Health, statuses and stat
		/// lists untouched.
		/// </summary>
		public void Live()
		{
			PlayerState = PlayerState.Idle;
			blinkingTimer = 0; // reset blinking
			struckTimer = 0; // reset struck
			score[(int)ScoringMetric.survived] = 1; // appears alive
		}

		/// <summary>
		/// Combines timed and permanent changes as attack × product of multipliers + sum of
		/// additions, then truncates. Example: base 2 with a ×1.5 and a +1 change gives (int)(3 +
		/// 1) = 4. For a human, every read above 9 reports the achievement, and this getter is read
		/// each time an attack, thrust or parry animation is chosen.
		/// </summary>
		public int Attack
		{
			get
			{
				double addition = 0;
				double multiplier = 1;
				foreach (TimedStat t in timedStatChanges)
				{
					if (t.Stat == Stat.Attack)
					{
						if (t.IsMultiply)
							multiplier *= t.Amount;
						else
							addition += t.Amount;
					}
				}
				foreach (TimedStat t in perminantStatChanges)
				{
					if (t.Stat == Stat.Attack)
					{
						if (t.IsMultiply)
							multiplier *= t.Amount;
						else
							addition += t.Amount;
					}
				}
				var ret = (int)(attack * multiplier + addition);
				if (IsHuman)
					if (ret > 9)
						AchievementHelper.AchivementUnlocked(Achievement.ITS_OVER_9);
				return ret;
			}
		}

		public bool AttackHasLanded { get; set; }
		/// <summary>
		/// Returns false without any side effect when the state or a stun status forbids attacking.
		/// </summary>
		public bool TryAttack()
		{
			if (CanAttack)
			{
				ForceAttack();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Starts a slash without checking CanAttack. Update calls it directly when a Lunge lands.
		/// </summary>
		public void ForceAttack()
		{
			GameSound s;
			// Unknown weapon names fall back to the sword sounds.
			switch (Job.Weapon)
			{
				case "Sword": s = GameSound.Sword1; break;
				case "Spear": s = GameSound.Spear1; break;
				case "Staff": s = GameSound.Staff1; break;
				default: s = GameSound.Sword1; break;
			}
			// Roll 0–99: below 20 picks the sound two enum entries after the base (20%), 20–49
			// picks one entry after (30%), and otherwise the base is kept (50%).
			int random1 = random.Next(100);
			if (random1 < 20)
				s += 2;
			else if (random1 < 50)
				s += 1;

			// Attacking cancels any cast in progress by zeroing both cast timers.
			Casttime_timer_primary = 0;
			Casttime_timer_secondary = 0;
			PlayerState = PlayerState.Attacking;
			strikeTimer = 60;
			SoundManager.PlaySound(s);
			var animation = "Slash";
			// An Attack above 2 switches to the Ener variant of the animation; thrust and parry
			// use the same rule.
			if (Attack > 2)
				animation = "Ener" + animation;

			WeaponSprite.PlayAnimation(animation);
			WeaponSprite.ResetAnimation();
			nextDirection = null;
			// Without FastAttack the current drift is halved; both paths give 120 of movement
			// time. DoubleAttackSpeed then halves both timers: strike 60 to 30, move 120 to 60.
			if (statusList.Contains(Status.FastAttack))
				moveTimer = 120;
			else
			{
				MovementVector /= 2;
				moveTimer = 120;
			}
			if (StatusList.Contains(Status.DoubleAttackSpeed))
			{
				strikeTimer = (int)(strikeTimer / 2f);
				moveTimer = (int)(moveTimer / 2f);
			}
		}

		/// <summary>
		/// Needs CanAttack and an expired thrustCooldown, which Update sets when the previous
		/// thrust's sprite animation finishes. Pushes 1.5 along the facing direction.
		/// DoubleAttackSpeed doubles the push to 3 and halves strike 30 to 15 and move 200 to 100.
		/// </summary>
		public void TryThrust()
		{
			if (CanAttack && thrustCooldown <= 0)
			{
				SoundManager.PlaySound(GameSound.Bigblow1);
				switch (Direction)
				{
					case Direction.Down:
						MovementVector = new Vector3(0, 1.5f, 0);
						break;
					case Direction.Up:
						MovementVector = new Vector3(0, -1.5f, 0);
						break;
					case Direction.Left:
						MovementVector = new Vector3(-1.5f, 0, 0);
						break;
					case Direction.Right:
						MovementVector = new Vector3(1.5f, 0, 0);
						break;
				}
				Casttime_timer_primary = 0;
				Casttime_timer_secondary = 0;
				nextDirection = null;
				PlayerState = PlayerState.Thrust;
				strikeTimer = 30;
				moveTimer = 200;
				var animation = "Thrust";
				if (Attack > 2)
					animation = "Ener" + animation;
				WeaponSprite.PlayAnimation(animation);
				WeaponSprite.ResetAnimation();

				if (StatusList.Contains(Status.DoubleAttackSpeed))
				{
					MovementVector *= 2;
					strikeTimer = (int)(strikeTimer / 2f);
					moveTimer = (int)(moveTimer / 2f);
				}
			}
		}

		/// <summary>
		/// Starts only from a state other than Parry, so a parry in progress is not restarted; the
		/// return value says whether it started. KnockbackImmune replaces the push with none and a
		/// 60 timer; otherwise vec is applied with a 200 timer.
		/// </summary>
		public bool TryParry(Vector3 vec)
		{
			if (PlayerState != PlayerState.Parry)
			{
				PlayerState = PlayerState.Parry;
				Casttime_timer_primary = 0;
				Casttime_timer_secondary = 0;
				if (StatusList.Contains(Status.KnockbackImmune))
				{
					MovementVector = Vector3.Zero;
					struckTimer = 60;
				}
				else
				{
					MovementVector = vec;
					struckTimer = 200;
				}
				
				var animation = "Parry";
				if (Attack > 2)
					animation = "Ener" + animation;
				WeaponSprite.PlayAnimation(animation);
				WeaponSprite.ResetAnimation();
				// moveTimer is cleared because Update drives parry recoil from struckTimer, and
				// only moves the player once struckTimer drops below 120.
				moveTimer = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Unlike TryParry, this always restarts the parry, ignores KnockbackImmune and sets
		/// AttackHasLanded.
		/// </summary>
		public void ForceParry(Vector3 vec)
		{
			PlayerState = PlayerState.Parry;
			Casttime_timer_primary = 0;
			Casttime_timer_secondary = 0;
			MovementVector = vec;
			struckTimer = 200;
			moveTimer = 0;
			var animation = "Parry";
			if (Attack > 2)
				animation = "Ener" + animation;
			WeaponSprite.PlayAnimation(animation);
			WeaponSprite.ResetAnimation();
			AttackHasLanded = true;
		}
		/// <summary>
		/// Starts from the job speed divided by 100, multiplies in state, terrain and status
		/// factors, adds timed and permanent changes, and clamps the result to 0.25..basespeed.
		/// Example: speed 300 while strafing on grass gives 3.0 × 0.85 × 0.85 ≈ 2.17. Terrain and
		/// aura factors apply only on the ground.
		/// </summary>
		public double Speed
		{
			get
			{
				double addition = 0;
				double multiplier = 1.0;
				if (PlayerState == PlayerState.Strafing)
				{
					multiplier *= 0.85;
				}
				if (PlayerState == Grand_Class_Melee.PlayerState.FinishCast)
					multiplier *= 0.8;
				if (thrustCooldown > 0 && !statusList.Contains(Status.FastAttack))
					multiplier *= 0.5;
                if (!IsJumping)
                {
                    if (!statusList.Contains(Status.SlowImmune))
                    {
                        // Wildsnare on grass or water replaces the ordinary terrain slow with a
                        // stronger one. SlowImmune skips all three terrain slows.
                        if (statusList.Contains(Status.Wildsnare) && (isGrass || isWater))
                            multiplier *= 0.3;
                        else if (isWater)
                            multiplier *= 0.7;
                        else if (isGrass)
                            multiplier *= 0.85;
                    }

                    // WildWalker sits outside the SlowImmune check, so on grass it stacks with the
                    // grass slow: 0.85 × 2 = 1.7.
                    if (statusList.Contains(Status.WildWalker))
                        if (isWater || isGrass)
                            multiplier *= 2;

                    if (statusList.Contains(Status.SlowedByAura))
                        multiplier *= 0.6;

                    if (StatusList.Contains(Status.CrazyComputer))
                        multiplier *= 1.2;
                }
				foreach (TimedStat t in timedStatChanges)
				{
					if (t.Stat == Stat.Speed)
					{
						// Under SlowImmune, only multipliers of at least 1 and non-negative
						// additions count, so slowing changes are dropped while speed-ups still
						// apply.
						if (t.IsMultiply)
						{
							if (t.Amount >= 1 || !statusList.Contains(Status.SlowImmune))
								multiplier *= t.Amount;
						}
						else
						{
							if(t.Amount >= 0 || !statusList.Contains(Status.SlowImmune))
							addition += t.Amount;
						}
					}
				}
				foreach (TimedStat t in perminantStatChanges)
				{
					if (t.Stat == Stat.Speed)
					{
						if (t.IsMultiply)
						{
							if (t.Amount >= 1 || !statusList.Contains(Status.SlowImmune))
								multiplier *= t.Amount;
						}
						else
						{
							if(t.Amount >= 0 || !statusList.Contains(Status.SlowImmune))
							addition += t.Amount;
						}
					}
				}
				// The achievement test uses the unclamped value; only the returned result is
				// clamped.
				if (IsHuman)
					if ((speed / 100 * multiplier + (addition / 100)) >= basespeed)
						AchievementHelper.AchivementUnlocked(Achievement.FULL_SPEED_AHEAD);
				return Math.Max(Math.Min((speed / 100 * multiplier + (addition / 100)), basespeed), 0.25);
			}
		}

        public Vector2 MiddlePosition
        {
            get
            {
                return new Vector2(Position.X, Position.Y + 8);
            }
        }

		public Vector3 Position
		{
			get { return playerSprite.Position; }
			set { playerSprite.Position = value; }
		}

		/// <summary>
		/// Sets both sprites, so WeaponSprite must exist before Direction is assigned. StartRound
		/// creates it before the spawn switch assigns Direction.
		/// </summary>
		public Direction Direction
		{
			get { return playerSprite.Direction; }
            set
            {
                playerSprite.Direction = value;
                WeaponSprite.Direction = value;
            }
		}

		/// <summary>
		/// Per-frame direction and scale of motion. Update multiplies it by the speed factor while
		/// moveTimer runs, and by fixed factors during Struck, Parry and Dead drift. Z holds the
		/// vertical velocity for jumps.
		/// </summary>
		public Vector3 MovementVector { get; protected set; }

		/// <summary>
		/// Moving against the look direction strafes: facing stays on lookDirection and movement
		/// gets a 40 timer. Otherwise the player walks with an 80 timer and turns toward the
		/// movement. Any accepted move cancels a cast in progress.
		/// </summary>
		public void TryMove(Vector3 vector, Direction? lookDirection)
		{
			if (CanMove && vector != Vector3.Zero)
			{
				Direction? vectorDirection = Input.getDirection(vector);

				// Strafing needs both directions known and different. A vector that
				// Input.getDirection cannot name counts as walking.
				bool isStrafing = lookDirection != null && vectorDirection != null && vectorDirection.Value != lookDirection.Value;

				vector.Normalize();
				if (PlayerState == PlayerState.Casting)
				{
					Casttime_timer_primary = 0;
					Casttime_timer_secondary = 0;
				}
				if (isStrafing)
				{
					// FinishCast keeps its state while moving, and a FastAttack swing keeps
					// playing while the player steers.
					if (PlayerState != Grand_Class_Melee.PlayerState.Strafing && PlayerState != Grand_Class_Melee.PlayerState.FinishCast && !(statusList.Contains(Status.FastAttack) && PlayerState == Grand_Class_Melee.PlayerState.Attacking))
						PlayerState = Grand_Class_Melee.PlayerState.Strafing;
					moveTimer = 40;
					MovementVector = vector;
					setNextLookingDir(lookDirection.Value);
				}
				else
				{
					if (PlayerState != Grand_Class_Melee.PlayerState.Walking && PlayerState != Grand_Class_Melee.PlayerState.FinishCast && !(statusList.Contains(Status.FastAttack) && PlayerState == Grand_Class_Melee.PlayerState.Attacking))
						PlayerState = Grand_Class_Melee.PlayerState.Walking;
					moveTimer = 80;
					MovementVector = vector;
					if (vectorDirection != null)
						setNextLookingDir(vectorDirection.Value);
				}
			}
			else
			{
				// A dead body can still be pushed. The (int) truncates the distance factor, so 3.1
				// × 1.0 becomes 3.
				if (PlayerState == Grand_Class_Melee.PlayerState.Dead)
					playerSprite.Position += vector * (int)(basespeed * Speed);

				else if (statusList.Contains(Status.FastAttack) && PlayerState == Grand_Class_Melee.PlayerState.Attacking && vector != Vector3.Zero)
				{
					// With FastAttack a swing can be steered: the input is reduced to the sign on
					// each axis and normalized, so diagonal input gives a unit diagonal whatever
					// the stick magnitude.
					Vector3 vectorChange = Vector3.Zero;
					if (vector.Y < 0)
						vectorChange.Y = -1;
					if (vector.Y > 0)
						vectorChange.Y = 1;
					if (vector.X < 0)
						vectorChange.X = -1;
					if (vector.X > 0)
						vectorChange.X = 1;
					vectorChange.Normalize();
					moveTimer = 80;
					MovementVector = vectorChange;
				}
                else if (vector == Vector3.Zero && lookDirection.HasValue)
                {
                    // No movement input but a look direction only turns the player, or queues the
                    // turn.
                    setNextLookingDir(lookDirection.Value);
                }
                else if (vector != Vector3.Zero && Position.Z > 0)
                {
                    // An airborne player who cannot move normally still drifts by the normalized
                    // input times GameSpeed, without touching MovementVector.
                    vector.Normalize();
                    Vector3 newPosition = Position;
                    newPosition.X += vector.X * Options.GameSpeed;
                    newPosition.Y += vector.Y * Options.GameSpeed;
                    Position = newPosition;
                }
			}
		}
		/// <summary>
		/// Moves the sprite by eight times vec at once, bypassing states, timers and speed.
		/// </summary>
		public void ForceMove(Vector3 vec)
		{
			playerSprite.Position += vec * 8;
		}

		/// <summary>
		/// Applies all the necessary changes to a player who was struck by an attack
		/// </summary>
		/// <param name="vec">The knockback vector</param>
		/// <param name="isEnemy">Whether or not the attack came from an opponent</param>
		/// <param name="damager">Who the damage came from</param>
		/// <param name="statChanges">The changes from the attack</param>
		/// <returns>Whether or not the hit was successful</returns>
		public bool Struck(Vector3 vec, bool isEnemy, PlayerIndex damager, params StatChange[] statChanges)
		{
			if (NotDead && blinkingTimer <= 0 && PlayerState != Grand_Class_Melee.PlayerState.Struck && PlayerState != Grand_Class_Melee.PlayerState.PhysicalAbility)
			{
				// Knockback is kept on the ground plane, so a hit never launches the player
				// upward.
				vec.Z = 0;
				Vector3 oldVec = MovementVector;
                if (PlayerState == Grand_Class_Melee.PlayerState.Dead)
                {
                    if (isEnemy)
                    {
                        MovementVector = vec;
                        struckTimer = 120;
                        return false;
                    }
                }
		            // Enemy hits play one of two struck sounds, split 70/30; friendly changes play
		            // the cure sound.
		            if (isEnemy)
		            {
			            if (random.Next(100) < 70)
				            SoundManager.PlaySound(GameSound.Struck1);
			            else
				            SoundManager.PlaySound(GameSound.Struck2);
		            }
		            else
		            {
			            SoundManager.PlaySound(GameSound.Cure);
		            }
		            bool healthChange = false;
		            foreach (StatChange s in statChanges)
		            {
			            // Knockback length scales with damage: percentExtension / 5 = (amount + 4)
			            // / damagecut for additive enemy health damage. Example: amount 2 gives 5
			            // × 6 / 6 = 5, leaving 180 unchanged; amount 8 gives 10, doubling it to
			            // 360. All other changes keep 5, a factor of 1.
			            float percentExtension = 5;
			            if (s.Stat == Stat.Health && isEnemy)
			            {
				            healthChange = true;
				            if (!s.IsMultiplied)
				                percentExtension *= ((float)s.Amount + 4) / damagecut;

			            }
                    // Knockback is chosen again for each stat change, so with several changes the
                    // last one's values stand.
                    if (StatusList.Contains(Status.KnockbackImmune))
                    {
                        MovementVector = Vector3.Zero;
                        struckTimer = 60;
                    }
                    else if (statusList.Contains(Status.HalfKnockback))
                    {
                        MovementVector = vec / 2;
                        struckTimer = 90;
                    }
                    else
                    {
                        MovementVector = vec;
                        struckTimer = 180;
                    }

                    // Only enemies interrupt the player: the state becomes Struck and casts are
                    // cancelled. Friendly changes restore the earlier movement and leave the state
                    // alone.
                    if (isEnemy)
                    {
                        struckTimer = (int)(struckTimer * percentExtension / 5);
                        moveTimer = 0;
                        PlayerState = Grand_Class_Melee.PlayerState.Struck;
                        Casttime_timer_primary = 0;
                        Casttime_timer_secondary = 0;
                    }
                    else
                    {
                        struckTimer = 0;
                        MovementVector = oldVec;
                    }
                    ChangeStat(s, isEnemy, damager);

                    // A stat change can carry a status, which is added with that change's
                    // duration.
                    if (s.Status != Status.None)
                        addStatus(s.Status, s.Duration);
                }
                // Only enemy health changes earn the 800 blink that Update starts when knockback
                // ends. That blink in turn blocks new hits through the blinkingTimer check above.
                shouldBlinkAfterStruck = healthChange;
                return true;
            }
            return false;
		}

		public StatusList StatusList
		{
			get { return statusList; }
		}
		#endregion
		#endregion

		// ============================================
		// ========= GAME FUNCTIONALITY =====================
		// ========================================

		#region Game Functionality

		#region Constructors

		public Player(PlayerIndex playerNumber, ControllerType controllerType, int seed)
		{
			// The seed drives the per-player Random used to pick attack and struck sounds.
			ControllerType = controllerType;
			PlayerIndex = playerNumber;
			random = new System.Random(seed);
			PreviousAbilities = new List<Ability>();
		}

		public Player()
		{
			PreviousAbilities = new List<Ability>();
		}
		#endregion

		#region End Round
		/// <summary>
		/// Records the primary ability once in PreviousAbilities and flags the terrain effects for
		/// removal. The other effect sprites are reset by StartRound.
		/// </summary>
		public void EndRound()
		{
			if (!PreviousAbilities.Contains(Ability_Primary))
				PreviousAbilities.Add(Ability_Primary);
			waterMove.ToBeDeleted = true;
			grassMove.ToBeDeleted = true;
		} 
		#endregion

		#region Start Round

		/// <summary>
		/// Must run before Update and Draw each round. It rebuilds sprites, effects, stats and the
		/// status list from the job and secondary ability. secondaryAbility may be null, and either
		/// missing ability is replaced by an empty Ability.
		/// </summary>
		public virtual void StartRound(Job job, Ability secondaryAbility)
		{
			shimmerShellSprite = null;
			halfShellSprite = null;
			spikeShellSprite = null;
			slowAuraSprite = null;
			healingAuraSprite = null;
			damageAuraSprite = null;
			haloSprite = null;
			dukkhaSprite = null;
			healthBar = new PlayerHealthbar();
			Ability_Primary = job.Ability;
			Ability_Secondary = secondaryAbility;
			// The sprite must exist before Position, Direction or PlayerState are touched below,
			// since they forward to it.
			playerSprite = new PlayerSprite(job.BaseTexture, job.GreyTexture, TextureManager.GetFlashTexture());
			playerSprite.TeamColor = PlayerManager.GetTeamColor(PlayerIndex);
			Texture2D shadowTexture = null;
			TextureManager.GetTexture(TextureType.Effects, "Shadow", out shadowTexture);
			playerSprite.shadow = shadowTexture;
			Job = job;
			Texture2D weaponTexture = null;
			// Weapon sheets are cut into 10 columns and 4 rows. When no sheet exists for the job's
			// tree, the default sword is used with 196 by 196 frames.
			var weaponFrameAmount = new Point(196, 196);
			if (TextureManager.GetTexture(TextureType.Weapons, Job.Weapon, out weaponTexture, job.Tree))
				weaponFrameAmount = new Point(weaponTexture.Width / 10, weaponTexture.Height / 4);
			else
				TextureManager.GetTexture(TextureType.Weapons, "Sword", out weaponTexture, "Default");
			WeaponSprite = new WeaponSprite(weaponTexture, weaponFrameAmount, Position, playerSprite.AttackSpeed / 2);

			Vector3 pos = Vector3.Zero;


			// Spawn points: players one and two near the top facing down, three and four near the
			// bottom facing up, each 300 in from its side.
			switch (PlayerIndex)
			{
				case PlayerIndex.One:
					pos = new Vector3(300, 180, 0);
					Direction = Direction.Down;
					break;
				case PlayerIndex.Two:
					pos = new Vector3(Window.Width - 300, 180, 0);
					Direction = Direction.Down;
					break;
				case PlayerIndex.Three:
					pos = new Vector3(300, Window.Height -150, 0);
					Direction = Direction.Up;
					break;
				case PlayerIndex.Four:
					pos = new Vector3(Window.Width - 300, Window.Height - 150, 0);
					Direction = Direction.Up;
					break;
			}
			Position = pos;
			statusList = new StatusList();
			waterMove = new Effect("Water Move", PlayerIndex, Position, Target.None);
			grassMove = new Effect("Grass Move", PlayerIndex, Position, Target.None);
			EffectsToAdd.Add(waterMove);
			EffectsToAdd.Add(grassMove);
			haloSprite = null;
			dukkhaSprite = null;

			primaryCastFlash = "";
			secondaryCastFlash = "";
			// Turns the enum name into an effect name by inserting a space before each capital
			// after the first character; for example, a value named AbcDef gives "Abc Def".
			if (job.Ability.CastFlashType != CastFlashType.None)
			{
				primaryCastFlash = "";
				foreach (char b in job.Ability.CastFlashType.ToString())
				{
					if (char.IsUpper(b) && primaryCastFlash.Length > 0)
						primaryCastFlash += " ";
					primaryCastFlash += b;
				}
			}
			if (secondaryAbility != null && secondaryAbility.CastFlashType != CastFlashType.None)
			{
				secondaryCastFlash = "";
				foreach (char b in secondaryAbility.CastFlashType.ToString())
				{
					if (char.IsUpper(b) && secondaryCastFlash.Length > 0)
						secondaryCastFlash += " ";
					secondaryCastFlash += b;
				}
			}
			// Shell sprites start paused. addStatus restarts their animation, and Update pauses
			// them again once their status has ended.
			halfShellSprite = new Effect("Shimmershell Duration", PlayerIndex, Position, Target.None);
			halfShellSprite.Pause = true;
		
			EffectsToAdd.Add(halfShellSprite);
			shimmerShellSprite = new Effect("Shimmershell Hit", PlayerIndex, Position, Target.None);
			shimmerShellSprite.Pause = true;

			EffectsToAdd.Add(shimmerShellSprite);
			spikeShellSprite = new Effect("Spikeshell", PlayerIndex, Position, Target.None);
			spikeShellSprite.Pause = true;

			EffectsToAdd.Add(spikeShellSprite);

			healingAuraTimer = damageAuraTimer = slowAuraTimer = 0;
			isWater = isGrass = false;
			hallowedBlowTimer = 0;
			// Timed and permanent stat changes from the previous round are discarded here.
			timedStatChanges = new List<TimedStat>();
			perminantStatChanges = new List<TimedStat>();

			if (Ability_Primary == null)
				Ability_Primary = new Ability();
			if (Ability_Secondary == null)
				Ability_Secondary = new Ability();

			// Health and Stamina both start at job.Stamina. speed keeps the job value and Speed
			// divides it by 100. Base attack is always 2.
			Health = job.Stamina;
			Stamina = job.Stamina;
			speed = (int)job.Speed;
			attack = 2;

			// Passive abilities are activated once per round, after the status list and stat lists
			// exist.
			if (Ability_Primary != null && Ability_Primary.Trigger == Trigger.Passive)
				Ability_Primary.Activate(PlayerIndex, true);
			if (Ability_Primary != null && Ability_Secondary.Trigger == Trigger.Passive)
				Ability_Secondary.Activate(PlayerIndex, false);


			PlayerState = PlayerState.Idle;
			struckTimer = blinkingTimer = Casttime_timer_primary = Casttime_timer_secondary = 0;
			nextDirection = null;

			// -250 is the floor that Update counts cooldowns down to, so both abilities start
			// ready and no cooldown flash fires at round start.
			Cooldown_timer_primary = Cooldown_timer_secondary = -250;
            
			playerSprite.doubleAttackSpeed = StatusList.Contains(Status.DoubleAttackSpeed);
            WeaponSprite.DoubleAnimationSpeed = StatusList.Contains(Status.DoubleAttackSpeed);

			// Score resets every round, with survived starting at 1.
			score = new int[4];

			score[(int)ScoringMetric.survived] = 1; // appears alive

            WeaponSprite.Pause = true;
		}
		#endregion

		#region Update

		/// <summary>
		/// Per-frame step, in this order: timers; statuses and auras; periodic stat ticks; expiry
		/// of stats and statuses; movement and state transitions (skipped when elapsedTime is 0);
		/// then sprite animation, shells, techniques, arrows, corpse drift and a final death check.
		/// </summary>
		public virtual void Update(int elapsedTime)
		{
			healthBar.Update(elapsedTime);
			playerSprite.health = Health / Stamina;
			if (blinkingTimer > 0)
				blinkingTimer -= elapsedTime;
			if (slowMoveTimer > 0)
				slowMoveTimer -= elapsedTime;
			if (moveTimer > 0)
				moveTimer -= elapsedTime;

			if (healTimer > 0)
				healTimer -= elapsedTime;

			// A cooldown crossing from positive to zero or below flashes the sprite once. Counting
			// stops once it passes -250. Example: from 10 with elapsed 16 it becomes -6 and the
			// sprite flashes.
			int oldCooldown_primary = Cooldown_timer_primary;
			if (Cooldown_timer_primary > -250)
				Cooldown_timer_primary -= elapsedTime;
			if ((oldCooldown_primary > 0) && (Cooldown_timer_primary <= 0))
				playerSprite.Flash();

			int oldCooldown_secondary = Cooldown_timer_secondary;
			if (Cooldown_timer_secondary > -250)
				Cooldown_timer_secondary -= elapsedTime;
			if ((oldCooldown_secondary > 0) && (Cooldown_timer_secondary <= 0))
				playerSprite.Flash();

			if (thrustCooldown > 0)
				thrustCooldown -= elapsedTime;

			// The sound marks the end of Heroism's recharge; the shield itself is added again
			// further down.
			if (heroismTimer > 0)
			{
				heroismTimer -= elapsedTime;
				if (heroismTimer <= 0)
				{
					SoundManager.PlaySound(GameSound.Defensebuff1);
				}
			}
			if (strikeTimer > 0)
				strikeTimer -= elapsedTime;
			if (hallowedBlowTimer > 0)
				hallowedBlowTimer -= elapsedTime;

			// lifeGroundTimer counts only while on grass with Lifeground and resets otherwise. The
			// heal below needs it to pass 1000.
			if (isGrass && statusList.Contains(Status.Lifeground))
				lifeGroundTimer += elapsedTime;
			else
				lifeGroundTimer = 0;

			// When this timer runs out the state returns to Idle, ending Whirlwind,
			// GreaterWhirlwind and HallowedBlow. physicalAbilityTimer2 only paces the whirlwind
			// turns.
			if (physicalAbilityTimer1 > 0)
			{
				physicalAbilityTimer1 -= elapsedTime;
				if (physicalAbilityTimer1 <= 0)
					PlayerState = PlayerState.Idle;
			}

			if (physicalAbilityTimer2 > 0)
			{
				physicalAbilityTimer2 -= elapsedTime;
			}

			if (arrowShotTimer > 0)
				arrowShotTimer -= elapsedTime;

			List<TimedStat> Remove = new List<TimedStat>();

			// Halo and Dukkha sprites are flagged for deletion as soon as their status is gone.
			if (!statusList.Contains(Status.Resurrect) && haloSprite != null && !haloSprite.ToBeDeleted)
			{
				SoundManager.PlaySound(GameSound.halogone);
				haloSprite.ToBeDeleted = true;
			}

			if (!statusList.Contains(Status.Dukkha) && dukkhaSprite != null && !dukkhaSprite.ToBeDeleted)
			{
				dukkhaSprite.ToBeDeleted = true;
			}
			if (statusList.Count >= 1)
			{
				// Resurrection consumes the status, clears timed stats, leaves a poof at the body,
				// respawns at a random point within the window with 2 health, and returns to Idle
				// through Live.
				if (statusList.Contains(Status.Resurrect) && PlayerState == PlayerState.Dead)
				{
					statusList.Remove(Status.Resurrect);
					timedStatChanges = new List<TimedStat>();
					Random random = ScreenManager.Random;
					EffectsToAdd.Add(new Effect("Afterlife Poof", this.PlayerIndex, this.Position, Target.None));
					Position = new Vector3(random.Next(Window.Width), random.Next(0, Window.Height), 0);
					Health = 2;
					Live();
					SoundManager.PlaySound(GameSound.Resurrect);
					haloSprite.ToBeDeleted = true;
					slowMoveTimer = 0;
				}
				if (NotDead)
				{
					if (statusList.Contains(Status.Resurrect))
					{
						// While Resurrect is held, each 5000 of elapsed time heals 1.
						haloTimer += elapsedTime;
						if (haloTimer > 5000)
						{
							haloTimer = 0;
							if (Health < Stamina)
								SoundManager.PlaySound(GameSound.Pillarheal);
							ChangeHealth(1, PlayerIndex);
						}
					}
					else
					{
						haloTimer = 0;
					}

					if (statusList.Contains(Status.DamaingAura))
					{
						// Every 2500, each enemy within 175 receives a 1-point enemy hit through
						// Struck, so blinking and immunities apply. The sound plays only if at
						// least one hit registered.
						damageAuraTimer += elapsedTime;
						if (damageAuraTimer >= 2500)
						{
							damageAuraTimer = 0;
							damageAuraSprite.ResetAnimation();
							bool hit = false;
							foreach (Player p in PlayerManager.EnemyPlayers(PlayerIndex))
							{
								if (Vector3.Distance(p.Position, Position) <= 175)
								{
									if (p.Struck(Vector3.Zero, true, PlayerIndex, new StatChange(1)))
										hit = true;
								}
							}
							if (hit)
								SoundManager.PlaySound(GameSound.Holyhit);
						}
					}
					else if (damageAuraSprite != null)
					{
						damageAuraSprite.ToBeDeleted = true;
						damageAuraSprite = null;
					}

					if (statusList.Contains(Status.HealingAura))
					{
						// Every 4000, living friendly players within 175 are healed by 1. The
						// sound plays only if one of them was below full health.
						healingAuraTimer += elapsedTime;
						if (healingAuraTimer >= 4000)
						{
							healingAuraTimer = 0;
							healingAuraSprite.ResetAnimation();
							bool hit = false;
							foreach (Player p in PlayerManager.FriendlyPlayers(PlayerIndex))
							{
								if (p.NotDead && Vector3.Distance(p.Position, Position) <= 175)
								{
									if (p.Health < p.Stamina)
										hit = true;
									p.ChangeHealth(1, PlayerIndex);
									if (p.Health < p.Stamina)
										p.healTimer = 500;
								}
							}
							if (hit)
								SoundManager.PlaySound(GameSound.Pillarheal);
						}
					}
					else if (healingAuraSprite != null)
					{
						healingAuraSprite.ToBeDeleted = true;
						healingAuraSprite = null;
					}

					if (statusList.Contains(Status.SlowAura))
					{
						// Every 2250, nearby living enemies get SlowedByAura for 2.26 seconds.
						// That outlasts the 2250 period, so an enemy who stays in range stays
						// slowed.
						slowAuraTimer += elapsedTime;
						if (slowAuraTimer >= 2250)
						{
							slowAuraTimer = 0;
							slowAuraSprite.ResetAnimation();
							bool DoSound = false;
							foreach (Player p in PlayerManager.EnemyPlayers(PlayerIndex))
							{
								if (p.NotDead && Vector3.Distance(p.Position, Position) <= 175)
								{
									if (!p.statusList.Contains(Status.SlowedByAura))
										DoSound = true;
									p.addStatus(Status.SlowedByAura, 2.26);
									p.slowMoveTimer = Math.Max(2260, p.slowMoveTimer);
								}
							}
							if (DoSound)
								SoundManager.PlaySound(GameSound.Speeddebuff);
						}
					}
					else if (slowAuraSprite != null)
					{
						slowAuraSprite.ToBeDeleted = true;
						slowAuraSprite = null;
					}

					// Heroism grants the one-hit shield again whenever it is missing and
					// heroismTimer has run out. ChangeStat sets that timer when the shield is
					// consumed.
					if (statusList.Contains(Status.Heroism) && !statusList.Contains(Status.OneAttackImmune) && heroismTimer <= 0)
						{
							addStatus(Status.OneAttackImmune, 0);
							SoundManager.PlaySound(GameSound.Defensebuff1);
					}

					// Lifeground heals 1 each time lifeGroundTimer passes 1000 while on grass.
					if (statusList.Contains(Status.Lifeground))
					{
						if (lifeGroundTimer > 1000)
						{
							if (Health < Stamina)
							{
								healTimer = 500;
								SoundManager.PlaySound(GameSound.Shout);
							}
							ChangeHealth(1, PlayerIndex);
							lifeGroundTimer = 0;
						}
					}
                    // Cooldownfinish is consumed once: an ability named Arcane Mind in one slot
                    // resets the other slot's cooldown to ready.
                    if (statusList.Contains(Status.Cooldownfinish))
                    {
                        statusList.Remove(Status.Cooldownfinish);
                        if (Ability_Primary.Name == "Arcane Mind")
                            Cooldown_timer_secondary = 0;
                        if (Ability_Secondary.Name == "Arcane Mind")
                            Cooldown_timer_primary = 0;
                    }

					// Shift is consumed once and moves the player 150 along the facing direction.
					// Both effects are created at the starting position.
					if (statusList.Contains(Status.Shift))
					{
                        statusList.Remove(Status.Shift);
                        Effect shiftEffect = new Effect("Shift", PlayerIndex, Position, Target.None);
                        EffectsToAdd.Add(new Effect("Poof Plain", PlayerIndex, Position, Target.None));
                        shiftEffect.Direction = Direction;
                        EffectsToAdd.Add(shiftEffect);

                        Vector3 newPosition = Position;
                        switch (Direction)
                        {
                            case Direction.Down:
                                newPosition.Y += 150;
                                break;
                            case Direction.Up:
                                newPosition.Y -= 150;
                                break;
                            case Direction.Right:
                                newPosition.X += 150;
                                break;
                            case Direction.Left:
                                newPosition.X -= 150;
                                break;
                        }
                        Position = newPosition;
                    }
            }
			}

			// Health over time: a tick happens every |Duration / Amount| × 1000 of timer. Example:
			// Duration 3, Amount -3 ticks at 1000, 2000 and 3000, each a 1-point enemy hit through
			// Struck. A positive Amount heals 1 through ChangeHealth instead.
			foreach (TimedStat t in timedStatChanges)
			{
				t.Update(elapsedTime);
				if (t.Stat == Stat.Health && t.Timer >= Math.Abs((t.Duration / t.Amount) * (t.Count + 1)) * 1000)
				{
					if (t.Amount > 0)
					{
						if (Health < Stamina)
						{
							healTimer = 500;
							SoundManager.PlaySound(GameSound.Pillarheal);
						}
						ChangeHealth(1, t.Damager);
					}
					else
					{
						Struck(Vector3.Zero, true, t.Damager, new StatChange(Stat.Health, 1, t.DamageType, t.IsMultiply, 0, Status.None));
					}
					t.Count++;
				}
				if (t.DurationOver)
					Remove.Add(t);
			}
			// Removal happens after the loop, because changing a List during its foreach throws.
			foreach (TimedStat t in Remove)
			{
				timedStatChanges.Remove(t);
			}
			List<TimedStatus> removeStatus = new List<TimedStatus>();
			foreach (TimedStatus status in StatusList.statusList)
			{
				if (status.ToUpdate)
				{
					status.Update(elapsedTime);
					if (status.DurationOver)
						removeStatus.Add(status);
				}
			}
			// When Lifeground expires, the grass and water flags and their move textures are
			// cleared too.
			foreach (TimedStatus status in removeStatus)
			{
				StatusList.statusList.Remove(status);
				switch (status.Status)
				{
					case Status.Lifeground:
						IsGrass(false);
						IsWater(false);
						break;
					default: break;
				}
			}
			// Update Movement
			if (elapsedTime > 0)
			{
				// Knockback moves the player 8 × GameSpeed per frame along MovementVector until
				// struckTimer runs out. The player then dies or returns to Idle, blinking if the
				// hit did damage.
				if (PlayerState == PlayerState.Struck)
				{
					if (struckTimer > 0)
					{
						struckTimer -= elapsedTime;
						Position += MovementVector * 8f * Options.GameSpeed;
					}
					else
					{
						if (Health <= 0)
						{
							TryDie();
						}
						else
						{
							if (shouldBlinkAfterStruck)
								blinkingTimer = 800;

							PlayerState = PlayerState.Idle;
						}
					}
				}
				// Regular movement scales by basespeed × Speed. Example: Speed 2.0 with GameSpeed
				// 1 moves 6.2 per frame along a unit vector.
				if (moveTimer > 0)
				{
					Position += MovementVector * (float)(basespeed * Speed) * Options.GameSpeed;
					// In the air, gravity removes 0.4 × GameSpeed from the vertical velocity each
					// frame, and 40 is added back to moveTimer to stretch the jump's movement time
					// until landing.
					if (Position.Z > 0)
					{
						Vector3 newMovement = MovementVector;
						newMovement.Z -= (.4f) * Options.GameSpeed;
						MovementVector = newMovement;
						moveTimer += 40; // hang timer
					}
					else if (Position.Z < 0)
					{
						// Landing snaps Z and vertical velocity to zero and ends movement. Jump
						// and Leap then create a Ground Pound effect with StatChange(4); Lunge
						// performs a forced slash plus a Lunge effect using Attack. Both paths
						// grant a 500 blink.
						Vector3 newPosition = Position;
						newPosition.Z = 0;
						Position = newPosition;
						Vector3 newMovement = MovementVector;
						newMovement.Z = 0;
						MovementVector = newMovement;
						moveTimer = 0;
						if (currentTechnique == Technique.Jump || currentTechnique == Technique.Leap)
						{
							Effect pound = new Effect("Ground Pound", PlayerIndex, Position, Target.Enemy, new StatChange(4));
							SoundManager.PlaySound(GameSound.Land);
							EffectsToAdd.Add(pound);
							PlayerState = PlayerState.Idle;
							blinkingTimer = 500;
						}
						else if (currentTechnique == Technique.Lunge)
						{
							ForceAttack();
							Effect lunge = new Effect("Lunge", PlayerIndex, Position, Target.Enemy, new StatChange(Attack));
							SoundManager.PlaySound(GameSound.Bigblow1);
							EffectsToAdd.Add(lunge);
							blinkingTimer = 500;
						}
						else
							PlayerState = PlayerState.Idle;
					}
				}
				else
				{
					// With no movement time left, TryIdle may settle the player.
					TryIdle();
				}

				if (CanMove && PlayerState != PlayerState.FinishCast)
				{
					// A queued turn waits while a cast is still within its movement time.
					if (nextDirection.HasValue && (PlayerState != PlayerState.Casting || moveTimer <= 0))
					{
						Direction = nextDirection.Value;
						nextDirection = null;
					}
				}
                WeaponSprite.Direction = Direction;
                // Parry recoil: struckTimer counts down, and the 6 × GameSpeed push applies only
                // below 120, so a 200 parry holds still first and slides afterwards.
                if (PlayerState == PlayerState.Parry)
                {
                    if (struckTimer > 0)
                    {
                        struckTimer -= elapsedTime;
                        if (struckTimer < 120)
                            Position += MovementVector * 6f * Options.GameSpeed;
                    }
                    else
                    {
                        PlayerState = PlayerState.Idle;
                        AttackHasLanded = false;
                    }
                }
                if (PlayerState == PlayerState.Attacking)
                {
                    // Slashes and thrusts end when the sprite reports its animation done.
                    // Slash-trigger abilities fire after both kinds of attack.
                    if (playerSprite.Done)
                    {
                        PlayerState = PlayerState.Idle;
                        AttackHasLanded = false;
                        if (Ability_Primary.Trigger == Trigger.Slash)
                            Ability_Primary.Activate(PlayerIndex, true);
                        if (Ability_Secondary.Trigger == Trigger.Slash)
                            Ability_Secondary.Activate(PlayerIndex, false);
                    }
                }
                if (PlayerState == PlayerState.Thrust)
                {
                    if (playerSprite.Done)
                    {
                        PlayerState = PlayerState.Idle;
                        AttackHasLanded = false;
                        if (Ability_Primary.Trigger == Trigger.Slash)
                            Ability_Primary.Activate(PlayerIndex, true);
                        if (Ability_Secondary.Trigger == Trigger.Slash)
                            Ability_Secondary.Activate(PlayerIndex, false);
                        // Thrust cooldown is 240, halved by Halftime and scaled by 0.8 under
                        // CrazyComputer; for example 240 → 120 → 96.
                        thrustCooldown = 240;
                        if (statusList.Contains(Status.Halftime))
                            thrustCooldown /= 2;
                        if (StatusList.Contains(Status.CrazyComputer))
                            thrustCooldown = (int)(thrustCooldown * .8f);
                    }
                }
                if (PlayerState == PlayerState.Casting)
                {
					// Either cast timer crossing zero completes the cast. CastingAbility picks
					// which ability fires by IsCastingPrimary.
					bool isCasting = false;
					if (Casttime_timer_primary > 0)
                    {
						Casttime_timer_primary -= elapsedTime;
						if (Casttime_timer_primary <= 0)
							isCasting = true;
					}
					if (Casttime_timer_secondary > 0)
                    {
						Casttime_timer_secondary -= elapsedTime;
						if (Casttime_timer_secondary <= 0)
							isCasting = true;
					}
					if (isCasting)
					{
						CastFlash(IsCastingPrimary);
						PlayerState = PlayerState.FinishCast;
						CastingAbility.Activate(PlayerIndex, IsCastingPrimary);
						// The cooldown in seconds is scaled like the cast time and stored × 1000.
						// Example: 4 with Halftime gives 2000.
						double totalCooldown = CastingAbility.Cooldown;
						if (StatusList.Contains(Status.Halftime))
							totalCooldown /= 2;
						if (StatusList.Contains(Status.CrazyComputer))
							totalCooldown *= .8;

						if (IsCastingPrimary)
							Cooldown_timer_primary = (int)(totalCooldown * 1000);
						else
							Cooldown_timer_secondary = (int)(totalCooldown * 1000);

					}
				}
                if (PlayerState == PlayerState.FinishCast)
                {
					if (playerSprite.Done)
					{
						PlayerState = PlayerState.Idle;
					}
				}
			}

			// Update Sprites
			PlayerState currentState = PlayerState;
			// Comparing with currentState detects a Dying-to-Dead change made during
			// UpdateAnimation. That change drops a health pickup when the option is on and more
			// than one player is alive.
			playerSprite.UpdateAnimation(elapsedTime);
			WeaponSprite.Position = Position;
			if (currentState == PlayerState.Dying && PlayerState == PlayerState.Dead && Options.HealthDrops && PlayerManager.LivingPlayer.Count > 1)
					EffectsToAdd.Add(new HealthUpgrade(Position));
			if (PlayerState == PlayerState.Attacking || PlayerState == PlayerState.Thrust)
			{
				WeaponSprite.Update(elapsedTime);
			}
			// A shell whose status has ended is paused again; the two immunity shells also leave
			// an Immunity effect behind.
			if (!halfShellSprite.Pause && !statusList.Contains(Status.PhysicalImmune) && !statusList.Contains(Status.NoDamage))
			{
				halfShellSprite.Pause = true;
				EffectsToAdd.Add(new Effect("Immunity", PlayerIndex, Position, Target.None));
			}
			if (!shimmerShellSprite.Pause && !statusList.Contains(Status.OneAttackImmune))
			{
				shimmerShellSprite.Pause = true;
				EffectsToAdd.Add(new Effect("Immunity", PlayerIndex, Position, Target.None));
			}
			if (!spikeShellSprite.Pause && !statusList.Contains(Status.ReflectDamage))
			{
				spikeShellSprite.Pause = true;
			}

			// During a technique the blink timer is held at 350, which keeps the sprite flickering
			// and leaves 350 of hit immunity after the technique ends. Whirlwinds turn clockwise
			// each time physicalAbilityTimer2 expires, then reset it to 20.
			if (PlayerState == PlayerState.PhysicalAbility)
			{
				switch (currentTechnique)
				{
					case Technique.Whirlwind:
						if (physicalAbilityTimer2 <= 0)
						{
							physicalAbilityTimer2 = 20;
							Direction = TurnClockWise(Direction);

						}
						break;
					case Technique.GreaterWhirlwind:
						if (physicalAbilityTimer2 <= 0)
						{
							physicalAbilityTimer2 = 20;
							Direction = TurnClockWise(Direction);
						}
						break;
				}
				blinkingTimer = 350;
			}


			// Volley from AddArrow: one arrow every 240, each setting FinishCast and carrying the
			// stored stat changes.
			if (arrowsToShoot > 0 && arrowShotTimer <= 0)
			{
				SoundManager.PlaySound(GameSound.Arrow);
				PlayerState = PlayerState.FinishCast;
				arrowShotTimer = 240;
				Effect attack = new Effect("Arrow", PlayerIndex, Position, Target.Enemy, arrowStatChange);
				Effect flash = new Effect("Bow Muzzle Flash", this.PlayerIndex, this.Position, Target.None);
				EffectsToAdd.Add(attack);
				EffectsToAdd.Add(flash);
				arrowsToShoot--;
			}

			// A Dead body with struckTimer left still slides at 6 × GameSpeed.
			if (PlayerState == PlayerState.Dead)
			{
				if (struckTimer > 0)
				{
					struckTimer -= elapsedTime;
					Position += MovementVector * 6f * Options.GameSpeed;
				}
			}

			// Final check that catches health lost anywhere this frame; TryDie ignores repeated
			// calls.
			if (Health <= 0)
			{
				TryDie();
			}
		}
		#endregion

		/// <summary>
		/// Spawns the stored flash effect for the chosen slot at the current position. Nothing
		/// happens when that slot has no flash name.
		/// </summary>
		public void CastFlash(bool isCastingPrimary)
		{
			if (isCastingPrimary)
			{
				if (!String.IsNullOrEmpty(primaryCastFlash))
				{
					Effect attackEffect = new Effect(primaryCastFlash, this.PlayerIndex, this.Position, Target.None);
					EffectsToAdd.Add(attackEffect);
				}
			}
			else
			{
				if (!String.IsNullOrEmpty(secondaryCastFlash))
				{
					Effect attackEffect = new Effect(secondaryCastFlash, this.PlayerIndex, this.Position, Target.None);
					EffectsToAdd.Add(attackEffect);
				}
			}
		}

		#region Draw
		/// <summary>
		/// Draws the body, then the weapon. In water the body is drawn 2 lower by moving Position
		/// and restoring it afterwards, because Position writes through to the sprite.
		/// </summary>
		public void Draw(SpriteBatch spriteBatch, GameTime gameTime, byte transitionAlpha, Rectangle zoom)
		{
            Vector3 oldPosition = Position;
            if (isWater && !IsJumping)
                Position = new Vector3(Position.X, Position.Y + 2, Position.Z);
            // Blinking hides the body for 40 of every 160: 800 % 160 = 0 draws, while 770 % 160 =
            // 130 hides. With no blink the remainder is zero or negative, so the body always
            // draws.
            if (blinkingTimer % 160 < 120)
            {
                if (IsJumping)
                    playerSprite.Draw(gameTime, spriteBatch, 0.2f, zoom);
                else
                    playerSprite.Draw(gameTime, spriteBatch, zoom);
            }
            Position = oldPosition;
            // The weapon is drawn only while attacking or parrying. It goes above the body when
            // facing down and at body depth otherwise, and its texture is restored after drawing.
            if (IsAttacking || IsParrying)
            {
                WeaponSprite.Direction = Direction;
                 if (Direction == Direction.Down)
                     WeaponSprite.DepthType = DepthType.AbovePlayer;
                else
                     WeaponSprite.DepthType = DepthType.Player;

                Texture2D oldTexture = WeaponSprite.Texture;
				WeaponSprite.TransitionAlpha = transitionAlpha;
				WeaponSprite.Zoom = zoom;
                WeaponSprite.Draw(gameTime.ElapsedGameTime.Milliseconds, spriteBatch);
                WeaponSprite.Texture = oldTexture;
            }
            
		} 
		#endregion
		#region Player Controls

		#region Tries
		/// <summary>
		/// Sets IsCastingPrimary first, since CastingAbility depends on it. Does nothing when the
		/// cooldown is above zero or CanCast is false. Halftime halves the cast and cooldown times
		/// and CrazyComputer scales them by 0.8, before storing them × 1000. Example: cast time 1.0
		/// with CrazyComputer gives 800, so Castlong plays. A zero cast time fires the ability at
		/// once.
		/// </summary>
		public void BeginCasting(bool isCastingPrimary)
		{
			IsCastingPrimary = isCastingPrimary;
            int cooldown;
            if (IsCastingPrimary)
            {
                cooldown = Cooldown_timer_primary;
            }
            else
            {
                cooldown = Cooldown_timer_secondary;
            }
			if (cooldown <= 0 && CanCast)
			{
				double totalCooldown = CastingAbility.Cooldown;
				double totalCasttime = CastingAbility.Casttime;
				if (StatusList.Contains(Status.Halftime))
				{
					totalCooldown /= 2;
					totalCasttime /= 2;
				}
				if (StatusList.Contains(Status.CrazyComputer))
				{
					totalCooldown *= .8;
					totalCasttime *= .8;
				}
				if (isCastingPrimary)
					Casttime_timer_primary = (int)(totalCasttime * 1000);
				else
					Casttime_timer_secondary = (int)(totalCasttime * 1000);
				PlayerState = PlayerState.Casting;
				nextDirection = null;
				// Starting a cast halves the current drift and sets 120 of movement time, during
				// which the casting player can neither attack nor move.
				MovementVector /= 2;
				moveTimer = 120;
				if (totalCasttime <= 0)
				{
					PlayerState = PlayerState.FinishCast;

					CastingAbility.Activate(PlayerIndex, IsCastingPrimary);
					CastFlash(IsCastingPrimary);

					if (IsCastingPrimary)

						Cooldown_timer_primary = (int)(totalCooldown * 1000);
					else
						Cooldown_timer_secondary = (int)(totalCooldown * 1000);
				}

                else if (totalCasttime * 1000 < 750)
                    SoundManager.PlaySound(GameSound.Castshort);
                else
                    SoundManager.PlaySound(GameSound.Castlong);
			}	
		}

		/// <summary>
		/// Idles only when CanIdle allows, clearing drift and the landed-attack flag.
		/// </summary>
		public void TryIdle()
		{
			if (CanIdle)
			{
				MovementVector = Vector3.Zero;
				PlayerState = PlayerState.Idle;
				AttackHasLanded = false;
			}
		}
		#endregion
		#region Does
		/// <summary>
		/// Three paths: a positive Duration becomes a TimedStat; otherwise a multiplied change
		/// scales the stat at once; otherwise an additive change applies at once. Enemy health
		/// changes are negated, so damage is negative. Stats other than health and stamina without
		/// a duration are stored as permanent changes.
		/// </summary>
		public void ChangeStat(StatChange statChange, bool isEnemy, PlayerIndex damager)
		{
			double changeStat = statChange.Amount;
			if (isEnemy && statChange.Stat == Stat.Health)
				changeStat = -changeStat;
			if (statChange.Duration > 0)
			{
				timedStatChanges.Add(new TimedStat(statChange.Stat, statChange.Duration, changeStat, statChange.DamageType, statChange.IsMultiplied, damager));
				// A slowing timed speed change shows a Slowmove effect and extends slowMoveTimer
				// to its duration; any other timed speed change shows a speed poof.
				if (statChange.Stat == Stat.Speed)
				{
					if ((statChange.IsMultiplied && changeStat < 1) || (!statChange.IsMultiplied && changeStat < 0))
					{
						Effect slowEffect = new Effect("Slowmove", PlayerIndex, Position, Target.None);
						slowEffect.Duration = (float)statChange.Duration;
						EffectsToAdd.Add(slowEffect);
						slowMoveTimer = Math.Max((int)(statChange.Duration * 1000), slowMoveTimer);
					}
					else
						EffectsToAdd.Add(new Effect("Poof Speed", PlayerIndex, Position, Target.None));
				}
			}
			else if (statChange.IsMultiplied)
			{
				// Multiplied values are truncated to whole numbers. Example: ×1.5 on Stamina 6 and
				// Health 4 gives Stamina 9 and Health 6.
				if (statChange.Stat == Stat.Health)
					Health = Math.Min((double)(int)(changeStat * Health), Stamina);
				else if (statChange.Stat == Stat.Stamina)
				{
					Stamina = (int)(changeStat * Stamina);
					Health = Math.Min((double)(int)(changeStat * Health), Stamina);
				}
				else
					perminantStatChanges.Add(new TimedStat(statChange.Stat, 0, changeStat, statChange.DamageType, statChange.IsMultiplied, damager));
			}
			else
			{
				if (statChange.Stat == Stat.Health)
				{
					// Damage passes the immunities in order: damage-type rules, then the one-hit
					// shield, then NoDamage. When immune is set, the immunity feedback plays once.
					if (changeStat < 0) // damage
					{
						bool immune = false;
						switch (statChange.DamageType)
						{
							case DamageType.Magic:
								// Magic damage is quartered, not removed, by DamageQuarterMagical;
								// it still sets immune, so the immunity sound and effect play.
								if (statusList.Contains(Status.DamageQuarterMagical))
								{
									changeStat /= 4d;
									immune = true;
								}
								break;
							case DamageType.Arrow:
								if (statusList.Contains(Status.ArrowImmune))
								{
									changeStat = 0;
									immune = true;
								}
								break;
							default:
								// WildAegis quarters damage and plays its own feedback without
								// setting immune; PhysicalImmune or ThrustImmune can still zero the
								// damage afterwards.
								if (statusList.Contains(Status.WildAegis) && (isGrass || isWater))
								{
									changeStat /= 4d;
									SoundManager.PlaySound(GameSound.Immunityting);
									EffectsToAdd.Add(new Effect("Waterwink", PlayerIndex, Position, Target.None));
								}
								if (statusList.Contains(Status.PhysicalImmune))
								{
									changeStat = 0;
									immune = true;
								}
								if (statusList.Contains(Status.ThrustImmune) && statChange.DamageType == DamageType.Thrust)
								{
									changeStat = 0;
									immune = true;
								}
								break;
						}
						// The one-hit shield absorbs any damage and is consumed. With Heroism it
						// starts a 10000 recharge, scaled by Halftime and CrazyComputer, on
						// heroismTimer and on the primary cooldown if the job's ability contains
						// DamageQuarterMagical, otherwise on the secondary cooldown.
						if (statusList.Contains(Status.OneAttackImmune))
						{
							changeStat = 0;
							StatusList.Remove(Status.OneAttackImmune);
							if (statusList.Contains(Status.Heroism))
							{
								float HeroCooldown = 1;
								if (statusList.Contains(Status.Halftime))
									HeroCooldown *= .5f;
								if (statusList.Contains(Status.CrazyComputer))
									HeroCooldown *= .8f;
								if (Job.Ability.ContainsStatus(Status.DamageQuarterMagical))
									Cooldown_timer_primary = (int)(10000 * HeroCooldown);
								else
									Cooldown_timer_secondary = (int)(10000 * HeroCooldown);
								heroismTimer = (int)(10000 * HeroCooldown);
							}
							SoundManager.PlaySound(GameSound.Shatter);
						}
						if (statusList.Contains(Status.NoDamage))
						{
							changeStat = 0;
							immune = true;
						}
						if (immune)
						{
							SoundManager.PlaySound(GameSound.Immunityting);
							EffectsToAdd.Add(new Effect("Waterwink", PlayerIndex, Position, Target.None));
						}
					}
					// A positive change below Stamina starts the heal indicator timer.
					if (changeStat > 0 && (int)changeStat < Stamina)
						healTimer = 500;
					ChangeHealth(changeStat, damager);// damage in negative 
				}
				else if (statChange.Stat == Stat.Stamina)
				{
					// An additive stamina change also moves health by the same amount, so a +1
					// stamina grant heals 1; the cap in ChangeHealth then uses the new Stamina.
					Stamina += (int)changeStat;
					ChangeHealth(changeStat, damager);// damage in negative 
					healTimer = 500;
				}
				else
					perminantStatChanges.Add(new TimedStat(statChange.Stat, 0, changeStat, statChange.DamageType, statChange.IsMultiplied, damager));
			}
		}

		/// <summary>
		/// Adds the status to the list, then attaches its visual. Auras and Dukkha create their
		/// sprite once. Resurrect restarts a live halo or makes a new one. SlowedByAura shows a
		/// Slowmove effect for its duration. The shell statuses restart the matching shell's Idle
		/// animation.
		/// </summary>
		public void addStatus(Status status, double duration)
		{
			this.StatusList.Add(new TimedStatus(status, duration));
			bool addHalf = false;
			bool addSpikes = false;
			bool addShimmer = false;
			switch (status)
			{
				case Status.HealingAura:
					if (healingAuraSprite == null)
					{
						healingAuraSprite = new Effect("Healing Aura", this.PlayerIndex, this.Position, Target.None);
						EffectsToAdd.Add(healingAuraSprite);
					}
					break;
				case Status.DamaingAura:
					if (damageAuraSprite == null)
					{
						damageAuraSprite = new Effect("Holy Aura", this.PlayerIndex, this.Position, Target.None);
						EffectsToAdd.Add(damageAuraSprite);
					}
					break;
				case Status.SlowAura:
					if (slowAuraSprite == null)
					{
						slowAuraSprite = new Effect("Slow Aura", this.PlayerIndex, this.Position, Target.None);
						EffectsToAdd.Add(slowAuraSprite);
					}
					break;
                case Status.SlowedByAura:
                    Effect slowEffect = new Effect("Slowmove", PlayerIndex, Position, Target.None);
                    slowEffect.Duration = (float)duration;
                    EffectsToAdd.Add(slowEffect);
                    break;
				case Status.Resurrect:
					if (haloSprite != null && !haloSprite.ToBeDeleted)
					{
						haloSprite.ResetAnimation();
						break;
					}
					haloSprite = new Effect("Afterlife", this.PlayerIndex, this.Position, Target.None);
					EffectsToAdd.Add(haloSprite);
					break;
				case Status.Heroism:
					break;
				case Status.PhysicalImmune:
					addHalf = true;
					break;
				case Status.Stun:
					break;
				case Status.Selfstun:
					break;
				case Status.OneAttackImmune:
					addShimmer = true;
					break;
				case Status.ReflectDamage:
					addSpikes = true;
					break;
				case Status.Dukkha:
					if (NotDead && (dukkhaSprite == null || dukkhaSprite.ToBeDeleted == true))
					{
						dukkhaSprite = new Effect("Dukkha", this.PlayerIndex, this.Position, Target.None);
						EffectsToAdd.Add(dukkhaSprite);
					}
					break;
				case Status.NoDamage:
					addHalf = true;
					break;
			}
			if (addHalf)
			{
				halfShellSprite.PlayAnimation("Idle");
				halfShellSprite.ResetAnimation();
			}
			if (addShimmer)
			{
				shimmerShellSprite.PlayAnimation("Idle");
				shimmerShellSprite.ResetAnimation();
			}
			if (addSpikes)
			{
				spikeShellSprite.PlayAnimation("Idle");
				spikeShellSprite.ResetAnimation();
			}
		}

		/// <summary>
		/// Stores the technique first, because Update reads currentTechnique while spinning and on
		/// landing.
		/// </summary>
		public void DoTechnique(Technique technique)
		{
			currentTechnique = technique;
			switch (technique)
			{
				case Technique.HallowedBlow:
					HallowedBlow();
					break;
				case Technique.Lunge:
					Lunge();
					break;
				case Technique.Jump:
					Jump();
					break;
				case Technique.Leap:
					Leap();
					break;
				case Technique.Whirlwind:
					Whirlwind();
					break;
				case Technique.GreaterWhirlwind:
					GreaterWhirlwind();
					break;
			}
		}
		#endregion
		#region Private Activation

		/// <summary>
		/// Short forward dash at 3 per frame with a single pose. moveTimer and
		/// physicalAbilityTimer1 are both 160, after which Update returns the player to Idle.
		/// </summary>
		private void HallowedBlow()
		{
            switch (Direction)
            {
                case Direction.Down:
                    MovementVector = new Vector3(0, 3, 0);
                    break;
                case Direction.Up:
                    MovementVector = new Vector3(0, -3, 0);
                    break;
                case Direction.Left:
                    MovementVector = new Vector3(-3, 0, 0);
                    break;
                case Direction.Right:
                    MovementVector = new Vector3(3, 0, 0);
                    break;
            }
			Casttime_timer_primary = 0;
			Casttime_timer_secondary = 0;
			nextDirection = null;
			List<Point> list = new List<Point>();
			list.Add(new Point(2, 3));
			this.playerSprite.physicalAbilityList = list;
			playerSprite.physicalAnimationSpeed = 160;
			PlayerState = PlayerState.PhysicalAbility;
			moveTimer = 160;
			hallowedBlowTimer = physicalAbilityTimer1 = 160;
			WeaponSprite.PlayAnimation("HallowedBlow");
			WeaponSprite.ResetAnimation();
			EffectsToAdd.Add(new Effect("Hallowed Blow", PlayerIndex, Position, Target.None));
		}

		/// <summary>
		/// Low hop: vertical velocity 1, with Z lifted to .001 so IsJumping holds at once. Gravity
		/// takes the velocity through 0.6, 0.2, -0.2 and on down, and the landing performs the
		/// slash.
		/// </summary>
		private void Lunge()
		{
			moveTimer = 200;	

			switch (Direction)
			{
				case Direction.Down:
					MovementVector = new Vector3(0, 3, 1);
					break;
				case Direction.Up:
					MovementVector = new Vector3(0, -3, 1);
					break;
				case Direction.Left:
					MovementVector = new Vector3(-3, 0, 1);
					break;
				case Direction.Right:
					MovementVector = new Vector3(3, 0, 1);
					break;
			}
			List<Point> list = new List<Point>();
			list.Add(new Point(0, 2));
			list.Add(new Point(1, 2));
			list.Add(new Point(2, 2));
			list.Add(new Point(3, 2));
			this.playerSprite.physicalAbilityList = list;
			playerSprite.physicalAnimationSpeed = 40;
			PlayerState = PlayerState.PhysicalAbility;

			Vector3 newPosition = Position;
			newPosition.Z = .001f;
			Position = newPosition;
		}

		/// <summary>
		/// High leap with little forward motion (0.5) and vertical velocity 12. Update turns the
		/// landing into a Ground Pound.
		/// </summary>
		private void Leap()
		{
			moveTimer = 500;	

			switch (Direction)
			{
				case Direction.Down:
					MovementVector = new Vector3(0, .5f, 12);
					break;
				case Direction.Up:
					MovementVector = new Vector3(0, -.5f, 12);
					break;
				case Direction.Left:
					MovementVector = new Vector3(-.5f, 0, 12);
					break;
				case Direction.Right:
					MovementVector = new Vector3(.5f, 0, 12);
					break;
			}
			List<Point> list = new List<Point>();
			list.Add(new Point(0, 2));
			list.Add(new Point(1, 2));
			list.Add(new Point(2, 2));
			list.Add(new Point(3, 2));
			this.playerSprite.physicalAbilityList = list;
			playerSprite.physicalAnimationSpeed = 40;
			PlayerState = PlayerState.PhysicalAbility;

			EffectsToAdd.Add(new Effect("Ground Pound Takeoff", PlayerIndex, Position, Target.None));
			Vector3 newPosition = Position;
			newPosition.Z = .001f;
			Position = newPosition;
		}

		/// <summary>
		/// Medium jump with forward speed 3 and vertical velocity 4. Update turns the landing into
		/// a Ground Pound.
		/// </summary>
		private void Jump()
		{
			moveTimer = 750;	

			switch (Direction)
			{
				case Direction.Down:
					MovementVector = new Vector3(0, 3, 4);
					break;
				case Direction.Up:
					MovementVector = new Vector3(0, -3, 4);
					break;
				case Direction.Left:
					MovementVector = new Vector3(-3, 0, 4);
					break;
				case Direction.Right:
					MovementVector = new Vector3(3, 0, 4);
					break;
			}
			List<Point> list = new List<Point>();
			list.Add(new Point(0, 2));
			list.Add(new Point(1, 2));
			list.Add(new Point(2, 2));
			list.Add(new Point(3, 2));
			this.playerSprite.physicalAbilityList = list;
			playerSprite.physicalAnimationSpeed = 40;
			PlayerState = PlayerState.PhysicalAbility;

			EffectsToAdd.Add(new Effect("Ground Pound Takeoff", PlayerIndex, Position, Target.None));
			Vector3 newPosition = Position;
			newPosition.Z = .001f;
			Position = newPosition;
		}

		/// <summary>
		/// Spins for 1000 while drifting 0.75 per frame. The first turn comes after 13, and later
		/// turns every 20 in Update.
		/// </summary>
		private void Whirlwind()
		{
			physicalAbilityTimer1 = 1000;
			moveTimer = 1000;	
			physicalAbilityTimer2 = 13;
			List<Point> list = new List<Point>();
			list.Add(new Point(3, 3));
			this.playerSprite.physicalAbilityList = list;
			switch (Direction)
			{
				case Direction.Down:
					MovementVector = new Vector3(0, .75f, 0);
					break;
				case Direction.Up:
					MovementVector = new Vector3(0, -.75f, 0);
					break;
				case Direction.Left:
					MovementVector = new Vector3(-.75f, 0, 0);
					break;
				case Direction.Right:
					MovementVector = new Vector3(.75f, 0, 0);
					break;
			}
			PlayerState = PlayerState.PhysicalAbility;
			WeaponSprite.PlayAnimation("Whirlwind");
			WeaponSprite.ResetAnimation();
			EffectsToAdd.Add(new Effect("Whirlwind", PlayerIndex, Position, Target.None));
		}

		/// <summary>
		/// Same spin as Whirlwind, but it lasts 1500 and drifts at 1.5.
		/// </summary>
		private void GreaterWhirlwind()
		{
			physicalAbilityTimer1 = 1500;
			moveTimer = 1500;	
			physicalAbilityTimer2 = 13;
			List<Point> list = new List<Point>();
			list.Add(new Point(3, 3));
			this.playerSprite.physicalAbilityList = list;
			switch (Direction)
			{
				case Direction.Down:
					MovementVector = new Vector3(0, 1.5f, 0);
					break;
				case Direction.Up:
					MovementVector = new Vector3(0, -1.5f, 0);
					break;
				case Direction.Left:
					MovementVector = new Vector3(-1.5f, 0, 0);
					break;
				case Direction.Right:
					MovementVector = new Vector3(1.5f, 0, 0);
					break;
			}
			PlayerState = PlayerState.PhysicalAbility;
			WeaponSprite.PlayAnimation("Whirlwind");
			WeaponSprite.ResetAnimation();
			EffectsToAdd.Add(new Effect("Greater Whirlwind", PlayerIndex, Position, Target.None));
		}

        /// <summary>
        /// Cycles Down → Left → Up → Right → Down; any other value maps to Down.
        /// </summary>
        private Direction TurnClockWise(Direction direction)
        {
            Direction ret = Direction.Down;
            switch (direction)
            {
                case Direction.Down: ret = Direction.Left; break;
                case Direction.Left: ret = Direction.Up; break;
                case Direction.Up: ret = Direction.Right; break;
                case Direction.Right: ret = Direction.Down; break;
            }
            return ret;
        }

		#endregion
		#region Public Activation

        /// <summary>
        /// Cantturn blocks all turns. If the player can move and is not finishing a cast, the turn
        /// happens at once; otherwise it is queued in nextDirection for Update.
        /// </summary>
        public void setNextLookingDir(Direction dir)
        {
            if (!StatusList.Contains(Status.Cantturn))
            {
                if (CanMove && PlayerState != Grand_Class_Melee.PlayerState.FinishCast)
                {
                    Direction = dir;
                    WeaponSprite.Direction = dir;
                }
                else
                {
                    nextDirection = dir;
                }
            }            
        }

		#endregion
		#endregion
		#endregion

		public override string ToString()
		{
			string ret = "";
			return ret;
		}

		/// <summary>
		/// True during the post-hit blink, which is also when Struck ignores hits.
		/// </summary>
		public bool IsHurt
		{
			get
			{
				return blinkingTimer > 0;
			}
		}

		private int healingAuraTimer, damageAuraTimer, slowAuraTimer;
		private int arrowsToShoot, arrowShotTimer; StatChange[] arrowStatChange;

		/// <summary>
		/// Queues a volley. An arrowShotTimer of 1 makes the first arrow fire on the next Update
		/// with any positive elapsed time, and one more follows every 240 until the count runs out.
		/// </summary>
		public void AddArrow(int arrowCount, StatChange[] statChanges)
		{
			arrowShotTimer = 1;
			arrowsToShoot = arrowCount;
			arrowStatChange = statChanges;
		}

		/// <summary>
		/// Used for adding visual class effects.  For effects that actually change statistics see timedStatChanges
		/// </summary>
		public List<Effect> EffectsToAdd = new List<Effect>();
	}
}
