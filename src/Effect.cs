/*
 * Represents one spell effect as a sprite. The constructor looks up a SpellEffect record by name
 * through EffectManager and copies its settings. It then picks a facing, builds the animations and
 * sets the starting position and velocity. If the lookup fails, the effect only logs and flags
 * itself for deletion. Each Update finds the nearest living target for steering kinds, spawns drop
 * effects through the owner's EffectsToAdd list, moves according to MovementType, and ends the
 * effect when playback finishes or Duration runs out. Beams grow the public distance field, which
 * HitBox and Draw use; Deflect hands the effect to another player and turns its velocity.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    public class Effect : Sprite
    {
        /// <summary>
        /// Beam length in pixels. It starts at half the frame height, grows by ten times the speed
        /// on every Update, and sets the length of both the beam hit box and the stretched body
        /// drawn in Draw.
        /// </summary>
        public float distance;

        public string Tree { get; set; }
        public string DropType { get; set; }
        public string OutroType { get; set; }
        /// <summary>
        /// Lifetime in seconds, checked against TimeElapsed in milliseconds; a negative value means
        /// no time limit.
        /// </summary>
        public float Duration { get; set; }

        /// <summary>
        /// The getter works the angle out from Direction or velocity each time and returns 0 for
        /// non-directional effects; the setter only stores the value in the base sprite.
        /// </summary>
        public override float Rotation
        {
            get
            {
                // Quarter turns that rotate the sprite's downward axis onto the facing: Left is
                // PiOver2 because rotating (0,1) by a quarter turn in screen space gives (-1,0),
                // and Right is three quarter turns, which gives (1,0).
                if (IsBeam)
                {
                    switch (Direction)
                    {
                        case Direction.Down: return 0;
                        case Direction.Left: return MathHelper.PiOver2;
                        case Direction.Right: return MathHelper.Pi + MathHelper.PiOver2;
                        case Direction.Up: return MathHelper.Pi;
                        default: return 0;
                    }
                }

                if (Directional)
                {
                    // The velocity angle minus a quarter turn, so a sprite drawn pointing down
                    // (+Y) lines up with its motion: moving right (1,0) gives 0 - Pi/2, and moving
                    // down (0,1) gives 0.
                    if (MovementVector.Length() != 0)
                        return (float)(Math.Atan2(MovementVector.Y, MovementVector.X) - (Math.PI / 2));
                    else
                    {
                        // With no velocity, a unit vector for the facing feeds the same formula;
                        // an unmatched Direction leaves it zero, and Atan2(0,0) = 0 then yields
                        // -Pi/2.
                        Vector2 direction = Vector2.Zero;
                        switch (Direction)
                        {
                            case Direction.Down: direction.Y = 1; break;
                            case Direction.Up: direction.Y = -1; break;
                            case Direction.Right: direction.X = 1; break;
                            case Direction.Left: direction.X = -1; break;
                        }
                        return (float)(Math.Atan2(direction.Y, direction.X) - (Math.PI / 2));
                    }
                }

                return 0;
            }
            set
            {
                base.Rotation = value;
            }
        }

        /// <summary>
        /// The owning player. It picks the friendly and enemy groups for homing, anchors the
        /// attached movement kinds and receives drop effects, and Deflect replaces it.
        /// </summary>
        public PlayerIndex PlayerIndex { get; protected set; }
        public StatChange[] StatChanges { get; protected set; }
        public Target Target { get; protected set; }
        public bool Benign { get; protected set; }
        public bool CanBeSlashed { get; protected set; }
        public bool Persistant { get; protected set; }
        public bool IsWeak { get; protected set; }
        public bool IsStrong { get; protected set; }
        
        /// <summary>
        /// Non-beam boxes are centred on Position and take up the middle 3/8 of the frame; for
        /// example, a 64x64 frame at (100,100) gives (88,88,24,24). Directional effects facing Left
        /// or Right swap width and height because the sprite is drawn turned a quarter turn.
        /// </summary>
        public Rectangle HitBox
        {
            get 
            {
                if (IsBeam)
                {
                    // Beam boxes are a strip a third of the frame thick and half of distance long,
                    // starting a sixth of the frame behind Position; with a 48x96 frame, distance
                    // 200 and Position (100,100), facing Right gives (92,84,100,32). An unmatched
                    // Direction returns Rectangle.Empty.
                    Rectangle box = Rectangle.Empty;
                    switch (Direction)
                    {
                        case Direction.Right: box = new Rectangle((int)Position.X - FrameSize.X / 6, (int)(Position.Y - FrameSize.Y / 6), (int)(distance / 2), FrameSize.Y / 3); break;
                        case Direction.Left: box = new Rectangle((int)(Position.X - distance / 2) + FrameSize.X / 6, (int)(Position.Y - FrameSize.Y / 6), (int)(distance / 2), FrameSize.Y / 3); break;
                        case Direction.Up: box = new Rectangle((int)(Position.X - FrameSize.Y / 6), (int)(Position.Y - distance / 2) + FrameSize.Y / 6, FrameSize.Y / 3, (int)(distance / 2)); break;
                        case Direction.Down: box = new Rectangle((int)(Position.X - FrameSize.X / 6), (int)Position.Y - FrameSize.Y / 6, FrameSize.Y / 3, (int)(distance / 2)); break;
                    }
                    return box;
                }
                else if (Directional)
                {
                    if (Direction == Direction.Up || Direction == Direction.Down)
                        return new Rectangle((int)(Position.X - (FrameSize.X * 3 / 16)), (int)(Position.Y - (FrameSize.Y * 3 / 16)), FrameSize.X * 3 / 8, FrameSize.Y * 3 / 8);
                    else
                        return new Rectangle((int)(Position.X - (FrameSize.Y * 3 / 16)), (int)(Position.Y - (FrameSize.X * 3 / 16)), FrameSize.Y * 3 / 8, FrameSize.X * 3 / 8);
                }
                else
                    return new Rectangle((int)(Position.X - (FrameSize.X * 3 / 16)), (int)(Position.Y - (FrameSize.Y * 3 / 16)), FrameSize.X * 3 / 8, FrameSize.Y * 3 / 8);
            }
        }

        /// <summary>
        /// Seconds between spawns of the DropType effect.
        /// </summary>
        public double DropTime { get; protected set; }
        public MovementType MovementType { get; set; }
        public Vector3 MovementVector { get; set; }

        /// <summary>
        /// Milliseconds gathered toward the next drop. The constructor seeds it randomly below
        /// DropTime*1000 so effects created together drop at staggered times, which means DropTime
        /// must not be negative, because Random.Next throws on a negative bound.
        /// </summary>
        private int dropTimer;

        public Target HomingTarget { get; protected set; }
        /// <summary>
        /// Screen point a wandering effect steers toward; a new point is rolled when the effect
        /// comes within 32 pixels of it.
        /// </summary>
        public Vector3 WanderLocation { get; set; }

        public float MaxSpeed { get; set; }
        public float Acceleration { get; set; }

        bool deflectable;
        /// <summary>
        /// True only when the spell allows deflection and the 200 ms cooldown that Deflect sets has
        /// run out, so a freshly deflected effect can't be sent straight back.
        /// </summary>
        public bool Deflectable { get { return deflectable && deflectTimer <= 0; } }

        /// <summary>
        /// Milliseconds left in the deflection cooldown; Deflect sets it to 200 and Update counts
        /// it down by elapsedTime.
        /// </summary>
        int deflectTimer;

        Random random;
        /// <summary>
        /// Chosen once at construction with even odds; it fixes the side of the tangent that
        /// CalculateOrbitingVector uses.
        /// </summary>
        bool clockwise;

        public string OutroSound { get; protected set; }
        public string DropSound { get; protected set; }

        public bool IsBeam { get { return MovementType == MovementType.Beam; } }

        /// <summary>
        /// Passes a null direction, so the effect takes the owning player's current facing.
        /// </summary>
        public Effect(string effectType, PlayerIndex playerIndex, Vector3 position, Target target = Target.None, params StatChange[] statChanges)
            : this(effectType, playerIndex, position, null, target, statChanges)
        {
        }

        public Effect(string effectType, PlayerIndex playerIndex, Vector3 position, Direction? direction, Target target = Target.None, params StatChange[] statChanges)
        {
            PlayerIndex = playerIndex;
            Position = position;
            StatChanges = statChanges;
            Target = target;
            // Empty defaults keep these strings non-null even when the lookup below fails and the
            // rest of the setup is skipped.
            DropType = "";
            OutroType = "";
            DropSound = "";
            OutroSound = "";

            SpellEffect spellEffect;
            // On a failed lookup no texture or animations are set; the effect is only flagged
            // ToBeDeleted.
            if (EffectManager.GetSpellEffect(effectType, out spellEffect))
            {
                Name = spellEffect.Name;
                FrameSize = spellEffect.FrameSize;
                Point sheetSize = spellEffect.SheetSize;
                Point introSize = spellEffect.IntroSize;
                bool isLoop = spellEffect.IsLoop;
                Duration = spellEffect.Duration;
                DepthType = spellEffect.DepthType;
                int animationSpeed = spellEffect.AnimationSpeed;
                Directional = spellEffect.Directional;
                MovementType = spellEffect.MovementType;
                Persistant = spellEffect.Persistant;
                OutroType = spellEffect.Outro;
                bool createInFront = spellEffect.CreateInFront;
                OutroSound = spellEffect.OutroSound;
                Benign = spellEffect.Benign;
                HomingTarget = spellEffect.HomingTarget;
                MaxSpeed = spellEffect.MaxSpeed;
                Acceleration = spellEffect.Acceleration;
                deflectable = spellEffect.Deflectable;
                CanBeSlashed = spellEffect.CanBeSlashed;
                DropType = spellEffect.DropType;
                DropTime = spellEffect.DropTime;
                DropSound = spellEffect.DropSound;
                IsWeak = spellEffect.IsWeak;
                IsStrong = spellEffect.IsStrong;
                Tree = spellEffect.Tree;

                random = ScreenManager.Random;

                clockwise = random.NextDouble() >= 0.5;

                // An explicit direction wins, as used for drops and other spawned effects;
                // otherwise the owner's facing is used.
                if (!direction.HasValue)
                    Direction = PlayerManager.Player(PlayerIndex).Direction;
                else
                    Direction = direction.Value;

                Vector3 newMovementVector = Vector3.Zero;

                // Lobbed effects start with an upward Z speed of 3, which Update wears down with
                // gravity. Beams get a speed of at least 2 so they keep growing, and their length
                // starts at half the frame height, which matches the head piece Draw takes from
                // the top half of the frame.
                switch (MovementType)
                {
                    case MovementType.Lobbing:
                        {
                            newMovementVector.Z = 3;
                            break;
                        }
                    case MovementType.Beam:
                        {
                            if (MaxSpeed <= 0)
                                MaxSpeed = 2;
                            distance = FrameSize.Y / 2;
                            break;
                        }
                }

                // Moves the spawn point down the screen, by 16 for BelowPlayer and by 8 for every
                // depth type except Player, before the in-front offset below is added.
                if (DepthType == DepthType.BelowPlayer)
                    Position += new Vector3(0, 16, 0);
                else if (DepthType != DepthType.Player)
                    Position += new Vector3(0, 8, 0);

                Texture2D texture;
                // Only names other than those listed, and only when TextureManager finds the
                // texture, get a texture here; the others keep whatever Texture the base sprite
                // holds.
                if (!string.IsNullOrEmpty(effectType) && effectType != "None" && effectType != "Grass Move" && effectType != "Water Move" && effectType != "ThreeArrow" && TextureManager.GetTexture(TextureType.Effects, spellEffect.TextureName, out texture, spellEffect.Tree))
                    Texture = texture;

                List<Animation> animations = new List<Animation>();
                // The power-up sheet has one row per stat, with columns 0-6 for the intro, 7-10
                // for idle and 11-13 for the outro; Stamina and Health share row 0. It reads
                // statChanges[0], so at least one stat change must be passed.
                if (effectType == "Powerups")
                {
                    int row = 0;
                    switch (statChanges[0].Stat)
                    {
                        case Stat.Stamina: row = 0; break;
                        case Stat.Health: row = 0; break;
                        case Stat.Attack: row = 1; break;
                        case Stat.Speed: row = 2; break;
                    }
                    animations.Add(new Animation("Idle", new Point(7, row), new Point(10, row), isLoop, animationSpeed));
                    animations.Add(new Animation("Intro", new Point(0, row), new Point(6, row), false, animationSpeed));
                    animations.Add(new Animation("Outro", new Point(11, row), new Point(13, row), false, animationSpeed));
                }
                else
                {
                    // The idle animation covers the whole sheet, from frame (0,0) to
                    // (SheetSize.X-1, SheetSize.Y-1).
                    animations.Add(new Animation("Idle", Point.Zero, new Point(sheetSize.X - 1, sheetSize.Y - 1), isLoop, animationSpeed));
                }
                // Intro frames sit in rows below the idle sheet; a 4x2 sheet with a 3x1 intro
                // plays frames (0,2) to (2,2).
                if (introSize != Point.Zero)
                {
                    animations.Add(new Animation("Intro", new Point(0, sheetSize.Y), new Point(introSize.X - 1, sheetSize.Y + introSize.Y - 1), false, animationSpeed));
                }
                Animations = animations;

                Vector3 newPosition = Position;

                // Sets the starting velocity to MaxSpeed along the facing. With createInFront the
                // spawn point moves 12 + FrameSize.X/4 pixels that way, which is 20 pixels for a
                // frame 32 wide.
                switch (Direction)
                {
                    case Direction.Down: 
                        {
                            newMovementVector.Y += MaxSpeed;
                            if (createInFront)
                                newPosition.Y += (16 - 4 + FrameSize.X / 4);
                            break;
                        }
                    case Direction.Up:
                        {
                            newMovementVector.Y -= MaxSpeed;
                            if (createInFront)
                                newPosition.Y -= (16 - 4 + FrameSize.X / 4);
                            break;
                        }
                    case Direction.Right:
                        {
                            newMovementVector.X += MaxSpeed;
                            if (createInFront)
                                newPosition.X += (16 - 4 + FrameSize.X / 4);
                            break;
                        }
                    case Direction.Left:
                        {
                            newMovementVector.X -= MaxSpeed;
                            if (createInFront)
                                newPosition.X -= (16 - 4 + FrameSize.X / 4);
                            break;
                        }
                }

                if (MovementType == MovementType.Wandering)
                {
                    // The first wander target is a random point inside the window.
                    WanderLocation = new Vector3(random.Next(Window.Width), random.Next(Window.Height), 0);
                }

                dropTimer = random.Next((int)(DropTime * 1000));

                Position = newPosition;

                // Straight effects keep their zero starting velocity and speed up in Update; every
                // other kind starts at the velocity built above.
                if (MovementType != MovementType.Straight)
                    MovementVector = newMovementVector;

                // An intro, when defined, plays first; otherwise idle starts at once.
                if (introSize != Point.Zero)
                    PlayAnimation("Intro");
                else
                    PlayAnimation("Idle");
            }
            else
            {
                Console.WriteLine(string.Format("Effect {0} was not found", effectType));
                ToBeDeleted = true;
            }
        }

        /// <summary>
        /// Updates in a fixed order: find the nearest target, maybe spawn a drop, move by
        /// MovementType, check for deletion, count down the deflection cooldown and then run the
        /// base sprite update.
        /// </summary>
        public override void Update(int elapsedTime)
        {
            Player homingPlayer = null;
            // Picks the nearest living player in the HomingTarget group, keeping the earlier one
            // on a tie because of the strict comparison; it stays null when none is alive or the
            // target is None.
            if (MovementType == MovementType.Following || MovementType == MovementType.Homing || MovementType == MovementType.Orbiting)
            {
                List<Player> players = new List<Player>();
                switch (HomingTarget)
                {
                    case Target.Enemy: players = PlayerManager.EnemyPlayers(PlayerIndex); break;
                    case Target.Friendly: players = PlayerManager.FriendlyPlayers(PlayerIndex); break;
                    case Target.Self: players.Add(PlayerManager.Player(PlayerIndex)); break;
                    case Target.All: players = PlayerManager.EveryPlayer; break;
                    case Target.None: break;
                }
                foreach (Player player in players)
                {
                    if (player.NotDead)
                    {
                        if (homingPlayer != null)
                        {
                            Vector3 one = (Position - player.Position);
                            if (one.Length() < (Position - homingPlayer.Position).Length())
                                homingPlayer = player;
                        }
                        else
                            homingPlayer = player;
                    }
                }
            }

            // Scratch position for the attached kinds below.
            Vector3 lastPosition = Vector3.Zero;

            // Vector3 is a struct, so this local copy is changed and then written back through the
            // property.
            Vector3 movementVector = MovementVector;
            
            // Once dropTimer reaches DropTime*1000 ms, a DropType effect is created at the current
            // position and queued on the owner's EffectsToAdd list; with DropTime 0.25 that
            // happens every 250 ms. Resetting to 0 throws away any time past the threshold.
            if (!string.IsNullOrEmpty(DropType))
            {
                dropTimer += elapsedTime;

                if (dropTimer >= (int)(DropTime * 1000))
                {
                    dropTimer = 0;

                    Direction effectDirection = Direction;
                    // For steering kinds the drop faces the current velocity as Input.getDirection
                    // reads it; a null result keeps the stored Direction.
                    if (MovementType == MovementType.Homing || MovementType == MovementType.Following || MovementType == MovementType.Orbiting || MovementType == MovementType.Wandering)
                    {
                        Direction? direction = Input.getDirection(MovementVector);
                        if (direction != null)
                            effectDirection = direction.Value;
                    }

                    PlayerManager.Player(PlayerIndex).EffectsToAdd.Add(new Effect(DropType, PlayerIndex, Position, effectDirection, Target, StatChanges));
                    SoundManager.PlaySound(DropSound, true, Tree);
                }
            }

            switch (MovementType)
            {
                case MovementType.Beam:
                    {
                        // Beam growth ignores elapsedTime and GameSpeed: a speed of 2 adds 20
                        // pixels on every Update.
                        distance += MovementVector.Length() * 10;
                        break;
                    }
                case MovementType.Straight:
                    {
                        // Moves only when time has passed. Speed rises by Acceleration per update
                        // along the facing axis and stops at MaxSpeed; for example, 0.5 steps
                        // reach a MaxSpeed of 3 after six updates.
                        if (elapsedTime > 0)
                        {
                            if (MovementVector.Length() < MaxSpeed)
                            {
                                switch (Direction)
                                {
                                    case Direction.Down: movementVector.Y = Math.Min(movementVector.Y + Acceleration, MaxSpeed); break;
                                    case Direction.Up: movementVector.Y = Math.Max(movementVector.Y - Acceleration, -MaxSpeed); break;
                                    case Direction.Right: movementVector.X = Math.Min(movementVector.X + Acceleration, MaxSpeed); break;
                                    case Direction.Left: movementVector.X = Math.Max(movementVector.X - Acceleration, -MaxSpeed); break;
                                }
                            }
                            MovementVector = movementVector;
                            Position += MovementVector * Options.GameSpeed;
                        }
                        break;
                    }
                case MovementType.Lobbing: 
                    {
                        if (elapsedTime > 0)
                        {
                            Position += MovementVector * Options.GameSpeed;
                            // Gravity takes 0.315 per update scaled by GameSpeed. Position moves
                            // before the velocity drops, so with a Z speed of 3 and GameSpeed 1
                            // the effect lands on its 21st update.
                            movementVector.Z -= 0.315f * Options.GameSpeed;
                            // On landing, Z is clamped to 0 and the effect stops; only power-ups
                            // stay on the ground instead of being deleted.
                            if (Position.Z <= 0)
                            {
                                movementVector = Vector3.Zero;
                                Vector3 newPosition = Position;
                                newPosition.Z = 0;
                                Position = newPosition;
                                if (Name != "Powerups")
                                    ToBeDeleted = true;
                            }
                            MovementVector = movementVector;
                        }
                        break; 
                    }
                case MovementType.Attached: 
                    { 
                        // Tracks the owner every update; it sits 2 pixels lower while the owner is
                        // in water and not jumping, which the other attached kinds also do.
                        Position = PlayerManager.Player(PlayerIndex).Position;
                        if (PlayerManager.Player(PlayerIndex).isWater && !PlayerManager.Player(PlayerIndex).IsJumping)
                            Position += new Vector3(0, 2, 0);
                        break; 
                    }
                case MovementType.AttachedAbove: 
                    { 
                        Position = PlayerManager.Player(PlayerIndex).Position - new Vector3(0, 22, 0);
                        if (PlayerManager.Player(PlayerIndex).isWater && !PlayerManager.Player(PlayerIndex).IsJumping)
                            Position += new Vector3(0, 2, 0);
                        break; 
                    }
                case MovementType.AttachedBelow:
                    {
                        // Z is zeroed so the effect stays on the ground 20 pixels below the owner
                        // even while the owner jumps.
                        lastPosition = PlayerManager.Player(PlayerIndex).Position;
                        lastPosition.Z = 0;
                        lastPosition.Y += 20;
                        Position = lastPosition;
                        if (PlayerManager.Player(PlayerIndex).isWater && !PlayerManager.Player(PlayerIndex).IsJumping)
                            Position += new Vector3(0, 2, 0);
                        break;
                    }
                case MovementType.AttachedInfront:
                    {
                        // The offset is a quarter of the frame width toward the facing, or half of
                        // it when facing Up, and then 8 pixels down.
                        lastPosition = PlayerManager.Player(PlayerIndex).Position;

                        switch (Direction)
                        {
                            case Direction.Down: lastPosition.Y += FrameSize.X / 4; break;
                            case Direction.Up: lastPosition.Y -= FrameSize.X / 2; break;
                            case Direction.Right: lastPosition.X += FrameSize.X / 4; break;
                            case Direction.Left: lastPosition.X -= FrameSize.X / 4; break;
                        }

                        Position = lastPosition + new Vector3(0, 8, 0);
                        if (PlayerManager.Player(PlayerIndex).isWater && !PlayerManager.Player(PlayerIndex).IsJumping)
                            Position += new Vector3(0, 2, 0);
                        break;
                    }
                case MovementType.Following:
                    {
                        if (elapsedTime > 0)
                        {
                            // Following replaces the velocity outright instead of easing it by
                            // Acceleration.
                            MovementVector = CalculateFollowingVector(homingPlayer);
                            Position += MovementVector * Options.GameSpeed;
                        }
                        break;
                    }
                case MovementType.Homing: 
                    {
                        if (elapsedTime > 0)
                        {
                            // Steers each axis toward the helper's velocity by at most
                            // Acceleration and clamps each axis to ±MaxSpeed, so a diagonal speed
                            // can exceed MaxSpeed. With no target it homes on its own position, so
                            // the helper's result is NaN (a zero direction times an infinite
                            // scale), every comparison below is false, and the velocity is left as
                            // it was.
                            Vector3 toCheckMovementVector = CalculateHomingVector(MovementVector, Position, (homingPlayer != null ? homingPlayer.Position : Position));
                            if (toCheckMovementVector.Y > movementVector.Y)
                                movementVector.Y = Math.Min(movementVector.Y + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.Y < movementVector.Y)
                                movementVector.Y = Math.Max(movementVector.Y - Acceleration, -MaxSpeed);
                            if (toCheckMovementVector.X > movementVector.X)
                                movementVector.X = Math.Min(movementVector.X + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.X < movementVector.X)
                                movementVector.X = Math.Max(movementVector.X - Acceleration, -MaxSpeed);
                            MovementVector = movementVector;
                            Position += MovementVector * Options.GameSpeed;
                        }
                        break; 
                    }
                case MovementType.Orbiting:
                    {
                        if (elapsedTime > 0)
                        {
                            // Same per-axis easing as homing, but toward the orbit velocity; with
                            // no target the helper returns the current velocity, so nothing
                            // changes.
                            Vector3 toCheckMovementVector = CalculateOrbitingVector(homingPlayer, clockwise);
                            if (toCheckMovementVector.Y > movementVector.Y)
                                movementVector.Y = Math.Min(movementVector.Y + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.Y < movementVector.Y)
                                movementVector.Y = Math.Max(movementVector.Y - Acceleration, -MaxSpeed);
                            if (toCheckMovementVector.X > movementVector.X)
                                movementVector.X = Math.Min(movementVector.X + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.X < movementVector.X)
                                movementVector.X = Math.Max(movementVector.X - Acceleration, -MaxSpeed);
                            MovementVector = movementVector;
                            Position += MovementVector * Options.GameSpeed;
                        }
                        break;
                    }
                case MovementType.Wandering:
                    {
                        if (elapsedTime > 0)
                        {
                            // A new random target is picked once the current one is within 32
                            // pixels.
                            if (Vector3.Distance(WanderLocation, Position) < 32)
                            {
                                WanderLocation = new Vector3(random.Next(Window.Width), random.Next(Window.Height), 0);
                            }

                            Vector3 toCheckMovementVector = WanderLocation - Position;
                            // The velocity is rescaled to MaxSpeed before steering so the wanderer
                            // cruises at full speed; a zero vector is skipped because it can't be
                            // normalized.
                            if (movementVector.Length() != 0)
                            {
                                movementVector.Normalize();
                                movementVector *= MaxSpeed;
                            }
                            // The comparison uses the raw offset to the target, so each axis is
                            // pushed by Acceleration toward whichever side the target lies on.
                            if (toCheckMovementVector.Y > movementVector.Y)
                                movementVector.Y = Math.Min(movementVector.Y + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.Y < movementVector.Y)
                                movementVector.Y = Math.Max(movementVector.Y - Acceleration, -MaxSpeed);
                            if (toCheckMovementVector.X > movementVector.X)
                                movementVector.X = Math.Min(movementVector.X + Acceleration, MaxSpeed);
                            else if (toCheckMovementVector.X < movementVector.X)
                                movementVector.X = Math.Max(movementVector.X - Acceleration, -MaxSpeed);
                            MovementVector = movementVector;
                            Position += MovementVector * Options.GameSpeed;
                        }
                        break;
                    }
            }

            // Deletion happens when the base sprite reports its playback complete, or when
            // Duration is non-negative and has run out; a Duration of 1.5 ends the effect at 1500
            // ms of TimeElapsed.
            if (IsPlaybackComplete)
                ToBeDeleted = true;

            if (Duration >= 0)
            {
                if (TimeElapsed >= (int)(Duration * 1000))
                    ToBeDeleted = true;
            }

            // Counts the deflection cooldown down so Deflectable turns true again.
            if (deflectTimer > 0)
                deflectTimer -= elapsedTime;

            base.Update(elapsedTime);
        }

        /// <summary>
        /// Eases a velocity toward a point. The current velocity is damped very slightly, a pull of
        /// 50/distance along the unit direction is added, and the length is clamped to between 2
        /// and 4. For example, a velocity of (3,0,0) with the target 25 pixels straight below gets
        /// a pull of (0,2,0) and becomes about (3,2,0), with a length of about 3.6.
        /// </summary>
        public static Vector3 CalculateHomingVector(Vector3 currentMovementVector, Vector3 currentPosition, Vector3 positionToHomeTo)
        {
            Vector3 newMoveVector = currentMovementVector;

            Vector3 toPlayerVector = (positionToHomeTo - currentPosition);

            if (toPlayerVector.Length() > 0)
            {
                toPlayerVector.Normalize();
            }

            float distance = Vector3.Distance(positionToHomeTo, currentPosition);

            // Equals 1/distance, so the pull grows stronger as the target gets closer.
            float distanceScale = (float)Math.Pow(distance, -1);

            newMoveVector /= 1.0001f;
            newMoveVector += toPlayerVector * distanceScale * 50;

            //Limit Movement Vector
            float min = 2.0f;
            float max = 4.0f;
            if (newMoveVector.Length() < min)
            {
                newMoveVector.Normalize();
                newMoveVector *= min;
            }
            if (newMoveVector.Length() > max)
            {
                newMoveVector.Normalize();
                newMoveVector *= max;
            }

            return newMoveVector;
        }

        /// <summary>
        /// Returns a wanted velocity based on distance bands around the target. Under 10 it pushes
        /// away twice as hard, under 20 it pushes away, and under 40 it goes along the tangent.
        /// Under 60 it mixes half tangent and half inward, under 80 it pulls inward twice as hard,
        /// and from 80 up it pulls inward. That direction times 100/distance is added to the
        /// slightly damped velocity, and the length is capped at 4. With no target the current
        /// velocity is returned.
        /// </summary>
        Vector3 CalculateOrbitingVector(Player homingPlayer, bool clockwise)
        {
            Vector3 newMoveVector = MovementVector;

            if (homingPlayer != null)
            {
                Vector3 toPlayerVector = (homingPlayer.Position - Position);

                if (toPlayerVector.Length() > 0)
                {
                    toPlayerVector.Normalize();
                }

                float distance = Vector3.Distance(homingPlayer.Position, Position);

                float distanceScale = (float)Math.Pow(distance, -1);

                float max = 4.0f;

                if (distance < 10)
                {
                    toPlayerVector = -toPlayerVector * 2;
                }
                else if (distance < 20)
                {
                    toPlayerVector = -toPlayerVector;
                }
                else if (distance < 40)
                {
                    // The tangent for the unit direction (x,y) is (-y,x) when clockwise and (y,-x)
                    // otherwise; a target straight to the right, (1,0), gives (0,1) when
                    // clockwise.
                    toPlayerVector = new Vector3(toPlayerVector.Y * (clockwise ? -1 : 1), toPlayerVector.X * (clockwise ? 1 : -1), 0);
                }
                else if (distance < 60)
                {
                    toPlayerVector = new Vector3(toPlayerVector.Y * (clockwise ? -1 : 1), toPlayerVector.X * (clockwise ? 1 : -1), 0) / 2 + toPlayerVector / 2;
                }
                else if (distance < 80)
                {
                    toPlayerVector *= 2;
                }

                newMoveVector /= 1.0001f;
                newMoveVector += toPlayerVector * distanceScale * 100;

                //Limit Movement Vector
                if (newMoveVector.Length() > max)
                {
                    newMoveVector.Normalize();
                    newMoveVector *= max;
                }
            }
            return newMoveVector;
        }

        /// <summary>
        /// Keeps the effect about 90-120 pixels from the target. Closer than 90 it moves away at 6
        /// per update, between 90 and 120 it keeps only 1% of its velocity, and farther out it
        /// moves toward the target at 6. With no target the velocity is unchanged.
        /// </summary>
        Vector3 CalculateFollowingVector(Player homingPlayer)
        {
            Vector3 newMoveVector = MovementVector;

            if (homingPlayer != null)
            {
                Vector3 toPlayerVector = (homingPlayer.Position - Position);

                if (toPlayerVector.Length() > 0)
                {
                    toPlayerVector.Normalize();
                }

                float distance = Vector3.Distance(homingPlayer.Position, Position);

                if (distance < 90)
                {
                    toPlayerVector *= -6;
                }
                else if (distance < 120)
                {
                    toPlayerVector = MovementVector * 0.01f;
                }
                else 
                {
                    toPlayerVector *= 6;
                }
                newMoveVector = toPlayerVector;
            }

            return newMoveVector;
        }

        /// <summary>
        /// Puts the effect back on the ground and restarts TimeElapsed so the Duration limit counts
        /// again from the reset.
        /// </summary>
        public override void ResetAnimation()
        {
            Vector3 newPosition = Position;
            newPosition.Z = 0;
            Position = newPosition;

            TimeElapsed = 0;
            base.ResetAnimation();
        }

        /// <summary>
        /// Hands the effect to the deflecting player and starts the 200 ms cooldown and a fresh
        /// lifetime. The velocity turns to that player's facing at the old speed. The speed is the
        /// full 3D length, so (3,0,-1) becomes about 3.16 along the new axis, and any diagonal
        /// velocity becomes straight along one axis.
        /// </summary>
        public void Deflect(PlayerIndex deflector)
        {
            PlayerIndex = deflector;
            deflectTimer = 200;
            TimeElapsed = 0;
            Vector3 playerMovementVector = Vector3.Zero;

            Direction = PlayerManager.Player(deflector).Direction;

            float speed = MovementVector.Length();
            switch (Direction)
            {
                case Direction.Up: playerMovementVector.Y = -speed; break;
                case Direction.Down: playerMovementVector.Y = speed; break;
                case Direction.Left: playerMovementVector.X = -speed; break;
                case Direction.Right: playerMovementVector.X = speed; break;
            }

            // A lobbed effect is thrown up again with the starting Z speed of 3.
            if (MovementType == MovementType.Lobbing)
            {
                playerMovementVector.Z = 3;
            }

            MovementVector = playerMovementVector;
        }

        /// <summary>
        /// Beams are drawn in two pieces. The head comes from the top half of the frame with its
        /// origin at the frame centre; the body comes from the bottom half, is stretched to
        /// distance pixels, and has its origin at its top centre. Both are turned by Rotation.
        /// </summary>
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            if (IsBeam)
            {
                // World positions are shifted by the Zoom rectangle and scaled to the window, and
                // sizes are halved; with a window 1280 wide and a zoom 640 wide, a frame 64 wide
                // comes out 64 pixels wide on screen.
                Vector2 viewportScale = new Vector2((float)Window.Width / (float)Zoom.Width, (float)Window.Height / (float)Zoom.Height);

                int zoomX = Zoom.X;
                int zoomY = Zoom.Y;

                Rectangle destination = new Rectangle((int)Position.X - zoomX, (int)Position.Y - zoomY, FrameSize.X, FrameSize.Y / 2);
                destination.X = (int)(destination.X * viewportScale.X);
                destination.Y = (int)(destination.Y * viewportScale.Y);
                destination.Width = (int)(destination.Width * viewportScale.X * 0.5f);
                destination.Height = (int)(destination.Height * viewportScale.Y * 0.5f);

                spriteBatch.Draw(Texture, destination, new Rectangle(FrameSize.X * CurrentFrame.X, FrameSize.Y * CurrentFrame.Y, FrameSize.X, FrameSize.Y / 2), Color.White, Rotation, new Vector2(FrameSize.X / 2, FrameSize.Y / 2), SpriteEffects.None, 0.2f);

                destination = new Rectangle((int)Position.X - zoomX, (int)Position.Y - zoomY, FrameSize.X, (int)distance);
                destination.X = (int)(destination.X * viewportScale.X);
                destination.Y = (int)(destination.Y * viewportScale.Y);
                destination.Width = (int)(destination.Width * viewportScale.X * 0.5f);
                destination.Height = (int)(destination.Height * viewportScale.Y * 0.5f);

                spriteBatch.Draw(Texture, destination, new Rectangle(FrameSize.X * CurrentFrame.X, (FrameSize.Y / 2) + FrameSize.Y * CurrentFrame.Y, FrameSize.X, FrameSize.Y / 2), Color.White, Rotation, new Vector2(FrameSize.X / 2, 0), SpriteEffects.None, 0.2f);
            }
            else
                base.Draw(elapsedTime, spriteBatch);
        }
    }
}
