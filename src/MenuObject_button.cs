/*
 * Adapts a ButtonSprite to the menu object model: position, alpha, colour, font and scale are
 * forwarded to the sprite, and Update and Draw delegate to it. Selection changes play a sprite
 * animation and resize the button before the base class raises the matching event. The other
 * constructors funnel into the six-argument one, which builds the sprite and copies its size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class MenuObject_button : MenuObject
    {
        public ButtonSprite Button;

        public int TextIndex
        {
            get
            {
                return Button.TextIndex;
            }
            set
            {
                if (Button != null)
                    Button.TextIndex = value;
            }
        }

        public override byte TransitionAlpha
        {
            get
            {
                return base.TransitionAlpha;
            }
            set
            {
                base.TransitionAlpha = value;
                Button.TransitionAlpha = value;
            }
        }

        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                base.Position = value;
                // Button is still null while the base constructor assigns Position, so the sprite
                // is skipped then and gets its position from its own constructor.
                if (Button != null)
                    Button.Position = new Vector3(value.X, value.Y, 0);
            }
        }

        public override Color MenuColor
        {
            get
            {
                return Button.Color;
            }
            set
            {
                // Null during base construction, when MenuObject sets the colour to white before
                // the sprite exists.
                if (Button != null)
                    Button.OverlayColor = value;
            }
        }
        
        public SpriteFont Font
        {
            set
            {
                Button.Font = value;
            }
        }

        public float Scale
        {
            get
            {
                return Button.FontScale;
            }
            set
            {
                Button.FontScale = value;
            }
        }
        
        /// <summary>
        /// For buttons without text: scale 0 and an empty text array.
        /// </summary>
        public MenuObject_button(ButtonStyle buttonStyle, Vector2 position, Vector2 setSize)
            : this(buttonStyle, position, 0, setSize, new string[] { })
        {
        }
        public MenuObject_button(ButtonStyle buttonStyle, Vector2 position, float scale, params string[] text)
            : this(buttonStyle, position, scale, Vector2.Zero, text)
        {
        }
        public MenuObject_button(ButtonStyle buttonStyle, Vector2 position, float scale, bool grayedOut, params string[] text) :
            this(buttonStyle, position, scale, Vector2.Zero, grayedOut, text)
        {
        }
        public MenuObject_button(ButtonStyle buttonStyle, Vector2 position, float scale, Vector2 setSize, params string[] texts)
            : this(buttonStyle, position, scale, setSize, false, texts)
        {
        }
        /// <summary>
        /// The base constructor runs first, so Position and MenuColor have already been set once
        /// before the sprite is created.
        /// </summary>
        public MenuObject_button(ButtonStyle buttonStyle, Vector2 position, float scale, Vector2 setSize, bool grayedOut, params string[] texts) : base(position)
        {
            Button = new ButtonSprite(buttonStyle, position, setSize, scale, grayedOut, texts);
            // Size is copied once here, so later changes to the sprite's size are not reflected.
            Size = Button.Size;
        }

        public override void Update(int elapsedTime)
        {
            Button.Update(elapsedTime);
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            Button.Draw(elapsedTime, spriteBatch);
            base.Draw(elapsedTime, spriteBatch);
        }

        protected internal override void OnConfirm()
        {
            Button.PlayAnimation("Confirm");
            // The Confirm animation starts before any Confirm handler runs.
            base.OnConfirm();
        }
        
        protected internal override void OnSelect()
        {
            Button.PlayAnimation("Select");
            // Selected buttons draw at scale 1 and deselected ones at 0.9, so the current choice
            // stands out.
            Button.SetScale = 1;
            base.OnSelect();
        }

        protected internal override void OnDeselect()
        {
            Button.PlayAnimation("Idle");
            Button.SetScale = 0.9f;
            base.OnDeselect();
        }
    }
}
