/*
 * Animates and draws a player character from a sprite sheet cut into 16 columns by 9 rows, and
 * also defines a small swaying text banner. Callers set PlayerState and Direction, which choose
 * the sheet row and a block of four columns. UpdateAnimation then clamps the position to the play
 * area and steps the column on a timer, setting Done when a pass ends. Draw stacks the base,
 * team-colour and flash textures and a shadow at the current frame. The PlayerState setter resets
 * the frame and Done, so a new animation starts cleanly only if it is set before the next
 * UpdateAnimation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class PlayerSprite : DrawableGameComponent
    {
        /// <summary>
        /// Size of the given rectanble around the sprite.
        /// </summary>
        private Point frameSize = new Point(128, 128);

		public Point FrameSize
		{
			get { return frameSize; }
		}
        /// <summary>
        /// X is the column within the current direction's block, and Y is the sheet row of the
        /// current animation.
        /// </summary>
        private Point currentFrame = new Point(0, 0);
        private Texture2D baseTexture;
        private Texture2D colourTexture;
        private Texture2D flashTexture;

        public Texture2D shadow;

        /// <summary>
        /// Set by the PlayerState setter; UpdateAnimation wraps the column using sheetSize, not
        /// this field.
        /// </summary>
        private int currentAnimationLength = 1;
        private int ringFrame;
        private int frame;

		/// <summary>
		/// Which row in the texture is the strip for this direction.
		/// </summary>
		private int frameOffset;
        private int timeSinceLastFrame;

		/// <summary>
		/// Expected between 0 and 1. Idle frame time scales with (1 + health) / 2, so health 1
		/// keeps the full 480 ms per frame and health 0 gives 240 ms.
		/// </summary>
		public double health = 1;
        
        /// <summary>
        /// For Energy Ability attacks
        /// </summary>
        public bool doubleAttackSpeed = false;

		/// <summary>
		/// Each point is a sheet column and row, played in list order while in PhysicalAbility. The
		/// setter reads ElementAt(0), so the list must hold at least one point when that state is
		/// entered.
		/// </summary>
		public List<Point> physicalAbilityList = new List<Point>();

		public int physicalAnimationSpeed = 60;

		private PlayerState playerState;

		public PlayerState PlayerState
		{
			get { return playerState; }
			set
			{
                // Setting Idle while already Idle is ignored. Setting any other state, even the
                // current one, restarts its animation at its first frame and clears Done.
                if (playerState != value || value != PlayerState.Idle)
                {

                    // Struck starts in the team colour; UpdateAnimation then alternates white and
                    // the team colour as its frames advance.
                    if (value == PlayerState.Struck)
                    {
                        color = TeamColor;
                    }
                    else
                    {
                        color = Color.White;
                    }

                    playerState = value;
                    done = false;
                    // Each case picks the state's sheet row and first column. Dying and Dead also
                    // zero frameOffset, so they use columns 0 to 15 whatever the facing.
                    switch (playerState)
                    {
                        case PlayerState.Attacking:
                            {
                                currentAnimationLength = attackingAnimationLength;
                                currentFrame = new Point(0, 3);
                                break;
                            }
                        case PlayerState.Thrust:
                            {
                                currentAnimationLength = thrustingAnimationLength;
                                currentFrame = new Point(2, 3); //If index is greater than current animation length it does weird graphical things
                                break;
                            }
                        case PlayerState.Casting:
                            {
                                currentAnimationLength = castingAnimationLength;
                                currentFrame = new Point(0, 4);
                                break;
                            }
                        case PlayerState.Dead:
                            {
                                currentAnimationLength = deadAnimationLength;
                                frameOffset = 0;
                                // Dead shows the last dying frame, column 15 with the length of
                                // 16, on row 7, and UpdateAnimation never advances it.
                                currentFrame = new Point(dyingAnimationLength - 1, 7);
                                break;
                            }
                        case PlayerState.Dying:
                            {
                                currentAnimationLength = dyingAnimationLength;
                                frameOffset = 0;
                                currentFrame = new Point(0, 7);
                                break;
                            }
                        case PlayerState.FinishCast:
                            {
                                currentAnimationLength = finishCastingAnimationLength;
                                currentFrame = new Point(0, 5);
                                break;
                            }
                        case PlayerState.Idle:
                            {
                                currentAnimationLength = idleAnimationLength;
                                currentFrame = new Point(0, 0);
                                break;
                            }
                        case PlayerState.Parry:
                            {
                                currentAnimationLength = struckAnimationLength;
                                currentFrame = new Point(2, 3);
                                break;
                            }
                        case PlayerState.Strafing:
                            {
                                currentAnimationLength = strafingAnimationLength;
                                currentFrame = new Point(0, 2);
                                break;
                            }
                        case PlayerState.Struck:
                            {
                                currentAnimationLength = struckAnimationLength;
                                currentFrame = new Point(0, 6);
                                break;
                            }
                        case PlayerState.Walking:
                            {
                                currentAnimationLength = walkingAnimationLength;
                                currentFrame = new Point(0, 1);
                                break;
                            }
                        case PlayerState.PhysicalAbility:
                            {
                                // The frame index restarts at 0 and the first listed point becomes
                                // the current frame; UpdateAnimation then walks the list.
                                currentAnimationLength = physicalAbilityList.Count;
                                frame = 0;
                                currentFrame = physicalAbilityList.ElementAt(0);
                                break;
                            }
                    }
                }
			}
        }

        /// <summary>
        /// With doubleAttackSpeed set, the time per frame is halved: 60 * 2 / 4 = 30 ms.
        /// </summary>
        public int AttackSpeed
        {
            get
            {
                if (doubleAttackSpeed)
                {
                    return attackingAnimationSpeed * 2 / 4 ;
                }
                else
                {
                    return attackingAnimationSpeed;
                }
            }
        }

		/// <summary>
		/// Milliseconds each frame stays up in the current state; UpdateAnimation advances once the
		/// built-up time exceeds it. Parry has no case and falls to the default of 60.
		/// </summary>
		private int animationSpeed
		{
			get
			{
				switch (playerState)
				{
					case PlayerState.Attacking:
						{
                            if (doubleAttackSpeed)
                            {
                                return attackingAnimationSpeed * 2 / 4;
                            }
                            else
                            {
                                return attackingAnimationSpeed;
                            }
						}
                    case PlayerState.Thrust:
                        {
                            if (doubleAttackSpeed)
                            {
                                return thrustingAnimationSpeed * 2 / 4;
                            }
                            else
                            {
                                return thrustingAnimationSpeed;
                            }
                        }
					case PlayerState.Casting:
						{
							return castingAnimationSpeed;
						}
					case PlayerState.Dead:
						{
							return deadAnimationSpeed;
						}
					case PlayerState.Dying:
						{
							return dyingAnimationSpeed;
						}
					case PlayerState.FinishCast:
						{
							return finishCastingAnimationSpeed;
						}
					case PlayerState.Idle:
						{
							// Worked example: health 0.5 gives 480 * 1.5 / 2 = 360 ms per frame,
							// so a hurt idle player animates faster.
							return (int)(idleAnimationSpeed * (1d + health) / 2d);
						}
					case PlayerState.Strafing:
						{
							return strafingAnimationSpeed;
						}
					case PlayerState.Struck:
						{
                            return struckAnimationSpeed;
						}
					case PlayerState.Walking:
						{
							return walkingAnimationSpeed;
						}
					case PlayerState.PhysicalAbility:
						{
							return physicalAnimationSpeed;
						}
					default:
						{
							return 60;
						}
				}
			}
        }

		/// <summary>
		/// Length of one pass in milliseconds. For example, Walking gives 80 * 4 = 320.
		/// PhysicalAbility and Parry count as one frame here, through sheetSize's default.
		/// </summary>
		public int animationTime
		{
			get
			{
				return animationSpeed * sheetSize;
			}
		}

		/// <summary>
		/// Length of the animation that should be observed.
		/// </summary>
		private int sheetSize 
        {
			get
			{
				// UpdateAnimation wraps the column when it reaches this count. PhysicalAbility and
				// Parry fall to the default of 1, since neither steps through columns in
				// UpdateAnimation.
				switch (playerState)
				{
					case PlayerState.Attacking:
						{
							return attackingAnimationLength;
						}
                    case PlayerState.Thrust:
                        {
                            return thrustingAnimationLength;
                        }
					case PlayerState.Casting:
						{
							return castingAnimationLength;
						}
					case PlayerState.Dead:
						{
							return deadAnimationLength;
						}
					case PlayerState.Dying:
						{
							return dyingAnimationLength;
						}
					case PlayerState.FinishCast:
						{
							return finishCastingAnimationLength;
						}
					case PlayerState.Idle:
						{
							return idleAnimationLength;
						}
					case PlayerState.Strafing:
						{
							return strafingAnimationLength;
						}
					case PlayerState.Struck:
						{
							return struckAnimationLength;
						}
					case PlayerState.Walking:
						{
							return walkingAnimationLength;
						}
					default:
						{
							return 1;
						}
				}
			}
		}

        /// <summary>
        /// Keep track of which way the player is facing
        /// </summary>
        private Direction direction;

        public Direction Direction
        {
            get { return direction; }
            set
            {
                direction = value;


				// Each direction owns a block of four columns that Draw adds to currentFrame.X:
				// Down 0 to 3, Left 4 to 7, Right 8 to 11, Up 12 to 15. Together these fill the 16
				// columns the constructor divides the sheet into.
				switch (direction)
				{
					case Direction.Up:
                        {
							frameOffset = 12;
							break;
                        }
					case Direction.Down:
                        {
							frameOffset = 0;
							break;
                        }
					case Direction.Left:
                        {
							frameOffset = 4;
							break;
                        }
					case Direction.Right:
                        {
							frameOffset = 8;
							break;
                        }
				}
            }
        }

		/// <summary>
		/// Position in game world of the char's feet
		/// </summary>
		public Vector3 Position { get; set; }

		public Color color;
		
		public Color TeamColor;

		/// <summary>
		/// A 24 by 24 box centred horizontally on the feet and reaching down from Position.Y. Z is
		/// ignored, so a raised player keeps the ground hitbox.
		/// </summary>
		public Rectangle Hitbox
		{
			get
			{
				return new Rectangle((int)(Position.X) - 12, (int)Position.Y, 24, 24);
				
			}
		}

		/// <summary>
		/// Cleared by the PlayerState setter and set by UpdateAnimation when a pass finishes. It
		/// stays set while the animation keeps looping, until the state is set again.
		/// </summary>
		private bool done = false;
		public bool Done { get { return done; } }

		/// <summary>
		/// Counts down in milliseconds in UpdateAnimation; while it is positive, Draw adds the
		/// enlarged flash layer.
		/// </summary>
		private int flashTimer;


        /// <summary>
        /// Counts extra holds of the last attack frame; only UpdateAnimation uses it.
        /// </summary>
        int count = 0;

		public void Flash()
		{
			flashTimer = 120;
		}

		#region Animation speed and length info
		private int idleAnimationLength = 2;
		private int idleAnimationSpeed = 480;

		private int walkingAnimationLength = 4;
		private int walkingAnimationSpeed = 80; 
        
        private int attackingAnimationLength = 4; 
		private int attackingAnimationSpeed = 60;

        private int thrustingAnimationLength = 4;
        private int thrustingAnimationSpeed = 120;

		private int strafingAnimationLength = 4;
		private int strafingAnimationSpeed = 80;

		private int struckAnimationLength = 2; 
		private int struckAnimationSpeed = 80;

		private int castingAnimationLength = 4; 
		private int castingAnimationSpeed = 80;

		private int finishCastingAnimationLength = 4;
		private int finishCastingAnimationSpeed = 80;

		private int dyingAnimationLength = 16;
		private int dyingAnimationSpeed = 40; 
		#endregion

		private int deadAnimationLength = 1;
		private int deadAnimationSpeed = 40;

        /// <summary>
        /// Multiplying factor of the sprite's size, used for certain abilities
        /// </summary>
        private Vector2 m_scale = new Vector2(1f, 1f);
        public Vector2 Scale { get { return m_scale; } set { m_scale = value; } }

		/// <summary>
		/// Uses ScreenManager.Game as the component's game. colourTexture may be null, in which
		/// case Draw skips the team-colour layer.
		/// </summary>
		public PlayerSprite(Texture2D baseTexture, Texture2D colourTexture, Texture2D flashTexture)
			: base(ScreenManager.Game)
		{
			this.baseTexture = baseTexture;
			this.colourTexture = colourTexture;
			this.flashTexture = flashTexture;
			this.frameSize = new Point(baseTexture.Width/16, baseTexture.Height/9);
            // Scales sheets of any resolution to the look of a 128 pixel frame. A 1024 by 576
            // sheet gives 64 by 64 frames and a scale of 2; a 2048 by 1152 sheet gives a scale of
            // 1.
            this.Scale = new Vector2(128f / Math.Max(16f, frameSize.X), 128f / Math.Max(9f, frameSize.Y));
			this.playerState = PlayerState.Idle;
			this.direction = Direction.Down;
			this.color = Color.White;
            // Seeded with one point so that entering PhysicalAbility has a first frame before any
            // ability list is assigned.
            this.physicalAbilityList = new List<Point>();
            this.physicalAbilityList.Add(new Point(0,0));

            this.physicalAnimationSpeed = 60;
		}

		/// <summary>
		/// elapsedTime is in milliseconds. Each call lowers the flash timer, clamps the position to
		/// the screen area, and advances the frame once enough time has built up.
		/// </summary>
		public void UpdateAnimation(int elapsedTime)
		{
            if (flashTimer > 0)
            {
                flashTimer -= elapsedTime;
            }

			Vector3 clampedPosition = Vector3.Zero;

            int xMargin = 26;
            int yTopMargin = 62;
            int yBottomMargin = 24;

            // The clamp margins shrink with the zoom mode, using integer division. Medium turns
            // 26, 62 and 24 into 19, 46 and 18; Half turns them into 13, 31 and 12.
            switch (GameplayScreen.ZoomMode)
            {
                case ZoomMode.Medium:
                    {
                        xMargin = xMargin * 3 / 4;
                        yTopMargin = yTopMargin * 3 / 4;
                        yBottomMargin = yBottomMargin * 3 / 4;
                        break;
                    }
                case ZoomMode.Half:
                    {
                        xMargin = xMargin / 2;
                        yTopMargin = yTopMargin / 2;
                        yBottomMargin = yBottomMargin / 2;
                        break;
                    }
            }

            // The bounds also keep a quarter frame inside a 1280 by 720 area. With 128 pixel
            // frames and no zoom, X stays within 58 to 1222 and Y within 94 to 664. Z is not
            // clamped.
            clampedPosition.X = MathHelper.Clamp(Position.X, xMargin + frameSize.X / 4, 1280 - xMargin - frameSize.X / 4);

            clampedPosition.Y = MathHelper.Clamp(Position.Y, yTopMargin + frameSize.Y / 4, 720 - yBottomMargin - frameSize.Y / 4);

            clampedPosition.Z = Position.Z;

            Position = clampedPosition;

            timeSinceLastFrame += elapsedTime;
            if (timeSinceLastFrame > animationSpeed)
            {
                // Time left over past the threshold is dropped rather than carried forward, and at
                // most one frame advances per call.
                timeSinceLastFrame = 0;
                // Ability frames come from the list instead of the column. After the last point
                // they wrap to the first and set Done.
                if (playerState == PlayerState.PhysicalAbility)
                {
                    frame += 1;
                    if (frame >= physicalAbilityList.Count)
                    {
                        frame = 0;
                        done = true;
                    }
                    currentFrame = physicalAbilityList.ElementAt(frame);
                }
                else if (!playerState.Equals(PlayerState.Dead) && !playerState.Equals(PlayerState.Parry))
                {
                    // Dead and Parry hold their frame; every other state steps one column.
                    currentFrame.X += 1;
                    // Struck goes white on each step and back to the team colour on wrap, so with
                    // its two frames the tint alternates every step.
                    if (playerState == PlayerState.Struck)
                    {
                        color = Color.White;
                    }
                    if (currentFrame.X >= sheetSize)
                    {
                        // An attack holds its last frame for two extra steps. With length 4, once
                        // the column reaches 3, the next two steps push it to 4 and back to 3
                        // while count becomes 1 then 2. Only the step after that wraps to 0, sets
                        // Done and resets count.
                        if (this.PlayerState != PlayerState.Attacking || count > 1)
                        {
                            currentFrame.X = 0;
                            done = true;
                            count = 0;
                            if (playerState == PlayerState.Struck)
                            {
                                color = TeamColor;
                            }
                        }
                        else
                        {
                            currentFrame.X -= 1;
                            count++;
                        }
                    }
                }
                ringFrame++;
                if (ringFrame >= 4)
                {
                    ringFrame = 0;
                }
			}

            // The state is written directly rather than through the setter, so Done stays true and
            // the colour is kept. The column is pinned to the last dying frame, the same frame the
            // setter's Dead case uses.
            if (playerState == PlayerState.Dying && done)
            {
                playerState = PlayerState.Dead;
                currentFrame.X = dyingAnimationLength - 1;
            }

        }

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch, Rectangle zoom)
        {
            Draw(gameTime,spriteBatch,0,zoom);
        }
		public void Draw(GameTime gameTime, SpriteBatch spriteBatch, float depth, Rectangle zoom)
		{
            Color tintColor = this.color;
            Color teamColor = this.TeamColor;
            byte c;

            // Above a height of 300 the sprite fades out linearly and is fully transparent at 400.
            // At 350, alpha is 255-127.5, which gives 127.
            if (Position.Z > 300)
            {
                c = (byte)(255f - MathHelper.Clamp((Position.Z - 300) / 100 * 255, 0f, 255f));
                tintColor.A = c;
                teamColor.A = c;
            } 
            // zoom is the world rectangle in view. The window size divided by it gives the
            // world-to-screen scale, and its corner is subtracted to shift the view. Height Z
            // lifts the sprite up the screen.
            Vector2 scalar = new Vector2((float)Window.Width / (float)zoom.Width, (float)Window.Height / (float)zoom.Height);
            float xOffset = zoom.X;
            float yOffset = zoom.Y;
            Vector2 spritePosition = new Vector2((Position.X - xOffset)*scalar.X, (Position.Y - Position.Z - yOffset) * scalar.Y);
            
            if(depth == 0)
            {
                // Depth runs from about 0.827 at the top of the window to 0.66 at the bottom, so
                // sprites lower on screen get a smaller layer depth. A nonzero depth passed in
                // skips this.
                depth = (1 - spritePosition.Y / Window.Height) / 6 + 0.66f;
            }

			// The source column is the animation column plus the direction block; walking right at
			// column 2 reads sheet column 10, row 1. The frame is centred on spritePosition and
			// drawn at half size times Scale and the zoom scale.
			spriteBatch.Draw(baseTexture, spritePosition,
							new Rectangle((currentFrame.X + frameOffset) * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y),
							tintColor, 0.0f, new Vector2(frameSize.X, frameSize.Y) / 2, scalar * 0.5f * Scale , SpriteEffects.None, depth);

			// The team layer uses the same frame at a depth 0.0001 below the base layer, tinted
			// with the team colour and carrying the same fade.
			if (colourTexture != null)
			{
                spriteBatch.Draw(colourTexture, spritePosition,
                                   new Rectangle((currentFrame.X + frameOffset) * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y),
                                    teamColor, 0.0f, new Vector2(frameSize.X, frameSize.Y) / 2, 0.5f * scalar * Scale, SpriteEffects.None, depth - 0.0001f);

			}



			if (flashTimer > 0)
			{
                // The flash layer grows with the time left. At 120 ms it is drawn at (120 + 500) /
                // 500 = 1.24 times the sprite size, shrinking toward 1 as the timer runs out, at
                // 0.0001 above the base depth.
                spriteBatch.Draw(flashTexture, spritePosition,
                                new Rectangle((currentFrame.X + frameOffset) * frameSize.X, currentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y),
                               tintColor, 0.0f, new Vector2(frameSize.X, frameSize.Y) / 2, scalar * 0.5f * ((flashTimer + 500) / 500f) * Scale, SpriteEffects.None, depth + 0.0001f);
			}

            // The shadow stays at ground level, using Y without Z, and appears only while the
            // sprite is off the ground. Its origin is fixed at 64, 64 and it is not multiplied by
            // Scale.
            Vector2 shadowPosition = new Vector2((Position.X - xOffset) * scalar.X, (Position.Y - yOffset) * scalar.Y);
            if (Position.Z > 0)
            {
                spriteBatch.Draw(shadow, shadowPosition, null, color, 0.0f, new Vector2(128, 128) / 2, scalar * 0.5f, SpriteEffects.None, depth + 0.0001f);
            }
		}

		/// <summary>
		/// Builds a new sprite from the same textures and copies position, frame, frame size,
		/// colours, shadow and the direction column block. Everything else, such as state, the
		/// Direction field, health, Scale and timers, comes from the constructor.
		/// </summary>
		public PlayerSprite Clone()
		{
            return new PlayerSprite(baseTexture, colourTexture, flashTexture)
            {
                Position = this.Position,
                currentFrame = this.currentFrame,
                frameSize = this.frameSize,
                TeamColor = this.TeamColor,
                color = this.color,
                shadow = this.shadow,
                frameOffset = this.frameOffset
            }; ;
		}
	}

	/// <summary>
	/// A red banner placed right of centre and tilted by -0.3 radians.
	/// </summary>
	class EarlyAccessText : TextObject
	{
		public EarlyAccessText()
			: base(" EARLY\nACCESS!",
					new Vector2(Window.Width * .68f, Window.Height * .45f),
					Grand_Class_Melee.Justified.center, 0.3f)
        {
			Color = Microsoft.Xna.Framework.Color.Red;
            Rotation = -0.3f;
            timer = 0;
		}

        int timer;

		public override void Update(int elapsedTime)
		{
            // The timer advances by game time scaled by Options.GameSpeed and wraps at 3000, which
            // is one full sine period.
            timer = (timer + (int)((double)elapsedTime * Options.GameSpeed)) % 3000;
           
            float result = ((float)Math.Sin((double)timer / 3000 * 2 * Math.PI) + 1);

            // Each update adds sin(angle) * 0.01 to the rotation. The tilt therefore drifts one
            // way in the first half of the cycle and back in the second, swaying around its start.
            this.Rotation += ((float)result - 1) * 0.01f;

			base.Update(elapsedTime);
		}
	}
}
