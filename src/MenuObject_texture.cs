/*
 * Backs a menu entry with an animated sprite, mirroring colour, position and fade alpha onto it.
 * Select, deselect and confirm restart the sprite on animations of the same name, and Update
 * chains each finished one-shot animation into its idle form, falling back to Idle. The sprite may
 * carry an overlay texture, in which case colour edits go to the overlay colour instead.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    public class MenuObject_texture : MenuObject
    {
        /// <summary>
        /// Null only until the main constructor sets it; several members check it, while Update,
        /// Draw and the alpha setter use it without a check.
        /// </summary>
        protected Sprite menuSprite = null;

        public Vector2 Scale
        {
            set { if (menuSprite != null) menuSprite.Scale = value; }
        }

        /// <summary>
        /// Reads and writes the overlay colour when an overlay texture exists, otherwise the plain
        /// sprite colour; the setter also records the value in the base.
        /// </summary>
        public override Color MenuColor
        {
            get
            {
                if (menuSprite != null)
                {
                    if (menuSprite.OverlayTexture != null)
                        return menuSprite.OverlayColor;
                    else
                        return menuSprite.Color;
                }

                else
                    return base.MenuColor;
            }
            set
            {
                if (menuSprite != null)
                {
                    if (menuSprite.OverlayTexture != null)
                        menuSprite.OverlayColor = value;
                    else
                        menuSprite.Color = value;
                }
                base.MenuColor = value;
            }
        }
        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            // Keeps the sprite's Z depth while moving it in X and Y.
            set
            {
                base.Position = value;

                if (menuSprite != null)
                    menuSprite.Position = new Vector3(value, menuSprite.Position.Z);
            }
        }

        public override byte TransitionAlpha
        {
            get{return base.TransitionAlpha;}
            set
            {
                menuSprite.TransitionAlpha = value;
                base.TransitionAlpha = value;
            }
        }
        public MenuObject_texture(Texture2D menuTexture, Point frameSize, Vector2 position, params Animation[] animations)
            : this(menuTexture, null, frameSize, position, animations)
        { }

        public MenuObject_texture(Texture2D menuTexture, Texture2D overlayTexture, Point frameSize, Vector2 position, params Animation[] animations)
        :base(position)
        {
            // Runs while menuSprite is still null, so only the base position is set; the sprite
            // receives the position from its own constructor at depth 0.
            this.Position = position;
            if (overlayTexture != null)
                menuSprite = new Sprite(menuTexture, overlayTexture, frameSize, new Vector3(position, 0), animations);
            else
                menuSprite = new Sprite(menuTexture, frameSize, new Vector3(position, 0), animations);
        }

        public override void Update(int elapsedTime)
        {
            menuSprite.Update(elapsedTime);
            
            
            // A finished Select moves to SelectIdle, Confirm to ConfirmIdle and Press to
            // PressIdle; if ConfirmIdle leaves no current animation, Select plays instead.
            if (menuSprite.IsPlaybackComplete)
            {

                if (menuSprite.CurrentAnimation != null)
                {
                    if (menuSprite.CurrentAnimation.Name == "Select")
                        menuSprite.PlayAnimation("SelectIdle");
                    else if (menuSprite.CurrentAnimation.Name == "Confirm")
                    {
                        menuSprite.PlayAnimation("ConfirmIdle");
                        if (menuSprite.CurrentAnimation == null)
                            menuSprite.PlayAnimation("Select");
                    }
                    else if (menuSprite.CurrentAnimation.Name == "Press")
                        menuSprite.PlayAnimation("PressIdle");
                }

                 

                // If playback is still complete, for example because the animation name had no
                // rule above, the sprite falls back to Idle.
                if (menuSprite.IsPlaybackComplete)
                    menuSprite.PlayAnimation("Idle");
            }
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            menuSprite.Draw(elapsedTime, spriteBatch);
            base.Draw(elapsedTime, spriteBatch);
        }

        protected internal override void OnConfirm()
        {
            if (menuSprite != null)
            {
                menuSprite.ResetAnimation();
                menuSprite.PlayAnimation("Confirm");
            }
            base.OnConfirm();
        }

        protected internal override void OnSelect()
        {
            if (menuSprite != null)
            {
                menuSprite.ResetAnimation();
                menuSprite.PlayAnimation("Select");
            }
            base.OnSelect();
        }
        protected internal override void OnDeselect()
        {
            if (menuSprite != null)
            {
                menuSprite.ResetAnimation();
                menuSprite.PlayAnimation("Deselect");
            }
            base.OnDeselect();
        }

        /// <summary>
        /// Starts the named animation and then resets it, the reverse order of the On handlers.
        /// </summary>
        public virtual void PlayAnimation(string animation)
        {
            menuSprite.PlayAnimation(animation);
            menuSprite.ResetAnimation();
        }
    }
}
