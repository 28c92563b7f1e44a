using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand_Class_Melee
{
    /// <summary>
    /// Represents a sprite that can be drawn. Features animations, transitions, and various effects.
    /// </summary>
    public class Sprite : DrawableObject
    {
        public Texture2D Texture;
        public Texture2D OverlayTexture;

        /// <summary>
        /// The color broadcasted by the sprite when drawn on the overlay
        /// </summary>
        public Color OverlayColor { get; set; }

        /// <summary>
        /// Position of the sprite in 3D space.
        /// </summary>
        public virtual Vector3 Position { get; set; }

        /// <summary>
        /// If you set it to directional, it will face this direction.
        /// </summary>
        public Direction Direction { get; set; }

        /// <summary>
        /// Specifies whether or not the sprite will face toward given direction.
        /// </summary>
        public bool Directional { get; set; }

        /// <summary>
        /// Sets the depth layer at which to draw the sprite.
        /// </summary>
        public DepthType DepthType { get; set; }

        /// <summary>
        /// On what angle should the sprite be facing.
        /// </summary>
        public virtual float Rotation
        {
            // Only the four Direction values are mapped; any other value, or a non-directional
            // sprite, gives 0. The setter discards what is assigned.
            get
            {
                if (Directional)
                    switch (Direction)
                    {
                        case Direction.Down: return 0;
                        case Direction.Left: return (float)(Math.PI / 2);
                        case Direction.Right: return (float)(3 * Math.PI / 2);
                        case Direction.Up: return (float)(Math.PI);
                    }
                return 0;
            }
            set { }
        }

        Point frameSize;
        public Point FrameSize
        {
            get
            {
                return frameSize;
            }
            // Frame origin follows the size so the sprite rotates and scales around the frame
            // centre.
            set
            {
                frameSize = value;
                frameOrigin.X = frameSize.X / 2;
                frameOrigin.Y = frameSize.Y / 2;
            }
        }

        Vector2 m_scale = new Vector2(1, 1);
        Vector2 frameOrigin;

        public Vector2 Scale
        {
            get { return m_scale; }
            set
            {
                m_scale = value;
            }
        }

        List<Animation> animations = new List<Animation>();
        public List<Animation> Animations
        {
            get { return animations; }
            set { animations = value; }
        }

        /// <summary>
        /// Lookup ignores case and returns the first match, or null for an unknown or empty name.
        /// </summary>
        public Animation this[string animationName]
        {
            get
            {
                if (string.IsNullOrEmpty(animationName))
                    return null;

                foreach (Animation animationInstance in animations)
                    if (string.Compare(animationInstance.Name, animationName, StringComparison.OrdinalIgnoreCase) == 0)
                        return animationInstance;
                return null;
            }
        }

        /// <summary>
        /// Refuses null and names already present (ignoring case), keeping names unique for the
        /// indexer.
        /// </summary>
        public bool AddAnimation(Animation animation)
        {
            if (animation != null && this[animation.Name] == null)
            {
                animations.Add(animation);
                return true;
            }
            return false;
        }

        public int TotalCurrentAnimationTime
        {
            get
            {
                if (CurrentAnimation != null)
                    return CurrentAnimation.GetAnimationTime();
                return 0;
            }
        }

        /// <summary>
        /// Doubles the speed of the current playing animation.
        /// </summary>
        public bool DoubleAnimationSpeed { get; set; }

        /// <summary>
        /// Current animation being used.
        /// </summary>
        public Animation CurrentAnimation { get; set; }

        /// <summary>
        /// Current frame the animation is on.
        /// </summary>
        public Point CurrentFrame { get; set; }

        /// <summary>
        /// How much time has passed with the current animation.
        /// </summary>
        public int TimeElapsed { get; set; }

        /// <summary>
        /// Specific area to be drawn on the sprite's texture.
        /// </summary>
        public Rectangle SourceRectangle { get; set; }

        /// <summary>
        /// Replaying the animation that is already current does nothing, so calling this every
        /// frame does not restart it.
        /// </summary>
        public void PlayAnimation(Animation animation)
        {
            if (animation != CurrentAnimation)
            {
                CurrentAnimation = animation;
                ResetAnimation();
            }
        }

        public void PlayAnimation(int index)
        {
            if (index < 0 || index >= animations.Count)
                throw new ArgumentOutOfRangeException("index");
            PlayAnimation(animations[index]);
        }

        public void PlayAnimation(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            // An unknown name passes null on, which stops playback the same way StopAnimation
            // does.
            PlayAnimation(this[name]);
        }

        public virtual void PlayAnimation(string name, Direction direction)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            // Directional animations are looked up by name plus the enum name, for example "Walk"
            // and Down give "WalkDown".
            PlayAnimation(name + direction.ToString());
        }

        /// <summary>
        /// Update(0) refreshes SourceRectangle to the starting frame straight away without
        /// advancing time.
        /// </summary>
        public virtual void ResetAnimation()
        {
            timeSinceNextFrame = 0;
            TimeElapsed = 0;
            Pause = false;
            if (CurrentAnimation != null)
            {
                CurrentFrame = CurrentAnimation.StartingFrame;
                Update(0);
            }
        }

        public void AdvanceToEnd()
        {
            if (CurrentAnimation != null)
            {
                CurrentFrame = CurrentAnimation.EndingFrame;
                Update(0);
            }
        }

        public void StopAnimation()
        {
            CurrentAnimation = null;
        }

        /// <summary>
        /// Pause the animation
        /// </summary>
        public bool Pause { get; set; }

        /// <summary>
        /// Determines whether or not the animation has finished playing.
        /// </summary>
        public bool IsPlaybackComplete
        {
            get
            {
                // A stopped sprite counts as complete. A non-looping animation finishes once the
                // row moves past EndingFrame.Y.
                return CurrentAnimation == null || (!CurrentAnimation.IsLoop && CurrentFrame.Y > CurrentAnimation.EndingFrame.Y);
            }
        }

        // Used for tracking what frames need to be played.
        int timeSinceNextFrame;

        /// <summary>
        /// This constructor sets up defaults for a typical sprite.
        /// </summary>
        public Sprite()
            : base("Sprite")
        {
            Color = Color.White;
            OverlayColor = Color.White;
            Pause = false;
            DoubleAnimationSpeed = false;
            DepthType = DepthType.HUD;
            Enabled = true;
            Visible = true;
            Zoom = new Rectangle(0, 0, Window.Width, Window.Height);
            TransitionAlpha = 1;
        }

        /// <summary>
        /// A constructor for simple sprites that only need a single texture and frame size.
        /// </summary>
        /// <param name="texture">Texture2D object.</param>
        /// <param name="frameSize">The size of a single frame or entire texture if it is a still image.</param>
        /// <param name="position">Position in 3D space.</param>
        /// <param name="animations">This constructor can accept any number of animations.</param>
        public Sprite(Texture2D texture, Point frameSize, Vector3 position, params Animation[] animations)
            : this(texture, null, frameSize, position, animations)
        {
        }

        /// <summary>
        /// A more complex constructor that allows for both an animation and an overlay animation.
        /// </summary>
        /// <param name="texture">Texture2D object.</param>
        /// <param name="overlayTexture">Texture2D object.</param>
        /// <param name="frameSize">The size of a single frame or entire texture if it is a still image.</param>
        /// <param name="position">Position in 3D space.</param>
        /// <param name="animations">This constructor can accept any number of animations.</param>
        public Sprite(Texture2D texture, Texture2D overlayTexture, Point frameSize, Vector3 position, params Animation[] animations)
            : this()
        {
            Position = position;
            Texture = texture;
            OverlayTexture = overlayTexture;
            FrameSize = frameSize;
            this.animations = animations.ToList();
        }

        public override void Update(int elapsedTime)
        {
            // Without this early return, a null CurrentAnimation would throw below.
            if (IsPlaybackComplete) return; // No point updating this.

            if (!Pause)
            {
                // The rectangle is taken before advancing, so a newly reached frame first appears
                // on the next update.
                SourceRectangle = new Rectangle(CurrentFrame.X * frameSize.X, CurrentFrame.Y * frameSize.Y, frameSize.X, frameSize.Y);
                TimeElapsed += elapsedTime;
                timeSinceNextFrame += elapsedTime;
                // Double speed counts the elapsed time twice.
                if (DoubleAnimationSpeed)
                    timeSinceNextFrame += elapsedTime;
                // A long frame step can advance several frames. MillisecondsPerFrame must be
                // positive or this loop never ends.
                while (timeSinceNextFrame > CurrentAnimation.MillisecondsPerFrame)
                {
                    Point newFrame = CurrentFrame;
                    newFrame.X++;
                    if (newFrame.X > CurrentAnimation.EndingFrame.X)
                    {
                        newFrame.X = CurrentAnimation.StartingFrame.X;
                        newFrame.Y++;

                        // Looping wraps back to StartingFrame. Otherwise the row is left past the
                        // end, which is what IsPlaybackComplete detects.
                        if (newFrame.Y > CurrentAnimation.EndingFrame.Y && CurrentAnimation.IsLoop)
                            newFrame = CurrentAnimation.StartingFrame;
                    }
                    CurrentFrame = newFrame;
                    timeSinceNextFrame -= CurrentAnimation.MillisecondsPerFrame;
                }
                if (IsPlaybackComplete)
                {
                    // Intro hands over to Idle, and a finished Outro marks the sprite for removal.
                    if (CurrentAnimation.Name == "Intro")
                        PlayAnimation("Idle");
                    else if (CurrentAnimation.Name == "Outro")
                        ToBeDeleted = true;
                }
            }
            base.Update(elapsedTime);
        }

        /// <summary>
        /// The zoom may be used to only draw a certain part of the screen.
        /// This makes it appears as if the camera is zoomed.
        /// </summary>
        public Rectangle Zoom { get; set; }
        /// <summary>
        /// A paused sprite is not drawn at all.
        /// </summary>
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            if (!Pause)
            {
                if (spriteBatch == null)
                    throw new ArgumentNullException("spriteBatch");

                Vector2 screenScale = new Vector2((float)Window.Width / Zoom.Width, (float)Window.Height / Zoom.Height);

                float zoomX = Zoom.X;
                float zoomY = Zoom.Y;
                // Z lifts the sprite up the screen. The zoom rectangle is mapped onto the full
                // window.
                Vector2 position = new Vector2((Position.X - zoomX) * screenScale.X, (Position.Y - Position.Z - zoomY) * screenScale.Y);

                Color spriteColor = Color;
                spriteColor.A = TransitionAlpha;
                Color overlayColor = OverlayColor;
                overlayColor.A = TransitionAlpha;

                // Each DepthType step moves depth by .16, and screen height adds up to 1/6 on top.
                // For example, HUD as 0 at the top gives about 1.147 before clamping.
                float layerDepth = (1 - ((position.Y / Window.Height))) / 6f + (1 - ((16 * (int)DepthType + 2) / 100f));

                if (Texture != null)
                    spriteBatch.Draw(Texture, position, SourceRectangle, spriteColor, Rotation, frameOrigin, .5f * screenScale * Scale, SpriteEffects.None, layerDepth);

                if (OverlayTexture != null)
                    spriteBatch.Draw(OverlayTexture, position, SourceRectangle, overlayColor, Rotation, frameOrigin, .5f * screenScale * Scale, SpriteEffects.None, layerDepth - .0001f);
            }

            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
