using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// A menu option that displays a horizontal spread of text, with left and right arrows on the outside of the text.
    /// </summary>
    class MenuObject_option : MenuObject
    {
        /// <summary>
        /// The name for the option - null if no name is used.
        /// </summary>
        private MenuObject_button name_object;
        /// <summary>
        /// The current selected value for the option.
        /// </summary>
        private MenuObject_button option_object;

        /// <summary>
        /// Both arrows and the option button are always built in the constructor, so
        /// TransitionAlpha, Draw and Update use them without null checks. Only name_object can be
        /// null.
        /// </summary>
        private MenuObject_texture left_arrow;
        private MenuObject_texture right_arrow;

        /// <summary>
        /// Sets the position of the component, factoring in all sub components.
        /// </summary>
        public override Vector2 Position
        {
            get
            {
                return base.Position;
            }
            set
            {
                // Only the Y coordinate is passed on to the sub-objects. Their X offsets from the
                // constructor stay fixed, so a horizontal move of the option does not shift its
                // parts.
                base.Position = value;
                if (name_object != null)
                    name_object.Position = new Vector2(name_object.Position.X, value.Y);
                if (option_object != null)
                    option_object.Position = new Vector2(option_object.Position.X, value.Y);
                if (left_arrow != null)
                    left_arrow.Position = new Vector2(left_arrow.Position.X, value.Y);
                if (right_arrow != null)
                    right_arrow.Position = new Vector2(right_arrow.Position.X, value.Y);
            }
        }

        /// <summary>
        /// Sets the alpha to use for objects.
        /// </summary>
        public override byte TransitionAlpha
        {
            get
            {
                return base.TransitionAlpha;
            }
            set
            {
                // name_object is null when the option was built with an empty name.
                if (name_object != null)
                    name_object.TransitionAlpha = value;
                option_object.TransitionAlpha = value;
                left_arrow.TransitionAlpha = value;
                right_arrow.TransitionAlpha = value;

                base.TransitionAlpha = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the MenuOption class.
        /// </summary>
        /// <param name="name">The name of the menu option.</param>
        public MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, int minNum, int maxNum) :
            this(name, position, scale, setSize, selectedText, true, minNum, maxNum)
        {
        }

        /// <summary>
        /// The numeric-range constructors pass true, so the min..max range is turned into the list
        /// of texts.
        /// </summary>
        public MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, int minNum, int maxNum, bool grayedOut)
            : this(name, position, scale, setSize, selectedText, true, minNum, maxNum, grayedOut)
        {
        }

        public MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, bool grayedOut, params string[] texts)
            : this(name, position, scale, setSize, selectedText, false, 0, 0, grayedOut, texts)
        {
        }

        public MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, params string[] texts)
            : this(name, position, scale, setSize, selectedText, false, 0, 0, texts)
        {
        }

        private MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, bool min, int minNum, int maxNum, params string[] texts)
            : this(name, position, scale, setSize, selectedText, min, minNum, maxNum, false, texts)
        {
        }

        private MenuObject_option(string name, Vector2 position, float scale, Vector2 setSize, int selectedText, bool min, int minNum, int maxNum, bool grayedOut, params string[] texts) :
            base(position)
        {
            this.Name = name;
            // If it's a min-max number setting option, turn the range into a list of texts to display.
            if (min)
            {
                // The range is inclusive: minNum 1 and maxNum 5 give five texts, "1" to "5".
                // maxNum must not be less than minNum.
                texts = new string[maxNum - minNum + 1];
                for (int i = 0; i < texts.Length; i++)
                    texts[i] = (minNum + i).ToString();
            }

            // Create the name object.
            if (name != "")
            {
                // The name button is shifted left by half its width plus 16, so it sits to the
                // left of the given position.
                name_object = new MenuObject_button(ButtonStyle.Blueframe, position, scale, setSize, grayedOut, name);
                Vector2 temp = name_object.Position;
                temp.X -= name_object.Size.X / 2 + 16;
                name_object.Position = temp;
            }

            // Create the option object.
            for (int i = 0; i < texts.Length; i++)
                texts[i] = texts[i].ToUpper();
            // With a name, the value button is drawn at 80% scale without setSize. Without a name,
            // it takes the full scale and setSize and stays centred on the position.
            if (name != "")
                option_object = new MenuObject_button(ButtonStyle.Pinkbrick, position, scale * 0.80f, grayedOut, texts);
            else
                option_object = new MenuObject_button(ButtonStyle.Pinkbrick, position, scale, setSize, grayedOut, texts);
            Vector2 position2 = option_object.Position;
            // The value button is shifted right by half its width plus 32, so it clears the name
            // button.
            if (name != "")
                position2.X += option_object.Size.X / 2 + 32;
            option_object.Position = position2;
            // selectedText is an index into texts, not the value itself. For a range, index 0 is
            // minNum.
            option_object.TextIndex = selectedText;

            // The arrows sit just outside the value button's edges: 8 px beyond the left edge and
            // 6 px beyond the right.
            Vector2 arrowOffsetLeft = position2 - new Vector2(option_object.Size.X / 2 + 8, 0);
            Vector2 arrowOffsetRight = position2 + new Vector2(option_object.Size.X / 2 + 6, 0);

            Texture2D arrows;
            if (grayedOut)
                TextureManager.GetTexture(MenuTexture.menu_arrow_small_greyscale, out arrows);
            else
                TextureManager.GetTexture(MenuTexture.menu_arrow_small, out arrows);
            // Frames are 48x80. Row 0 holds the left arrow and row 1 the right. Column 0 is idle
            // and columns 1 to 2 play on confirm.
            left_arrow = new MenuObject_texture(arrows, new Point(48, 80), arrowOffsetLeft, new Animation[]{
                new Animation("Idle"),
                new Animation("Confirm", new Point(1,0), new Point(2,0), false)
            });
            right_arrow = new MenuObject_texture(arrows, new Point(48, 80), arrowOffsetRight, new Animation[]{
                new Animation("Idle", new Point(0,1)),
                new Animation("Confirm", new Point(1,1), new Point(2,1), false)
            });
            // Both arrows start in the deselected look until the option is selected.
            left_arrow.OnDeselect();
            right_arrow.OnDeselect();

            // Size covers only the name button when there is one, not the whole spread with the
            // value and arrows.
            if (name_object != null)
                Size = name_object.Size;
            else
                Size = option_object.Size;
        }

        /// <summary>
        /// Draws the menu component.  Required for all MenuComponent classes.
        /// </summary>
        /// <param name="spriteBatch">The sprite batch used to draw the component.</param>
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            if (name_object != null)
                name_object.Draw(elapsedTime, spriteBatch);
            option_object.Draw(elapsedTime, spriteBatch);
            left_arrow.Draw(elapsedTime, spriteBatch);
            right_arrow.Draw(elapsedTime, spriteBatch);
            base.Draw(elapsedTime, spriteBatch);
        }

        /// <summary>
        /// Updates the state of the menu component.  Required for all MenuComponent classes.
        /// </summary>
        /// <param name="elapsedTime">The time elapsed since the last frame, in milliseconds.</param>
        public override void Update(int elapsedTime)
        {
            left_arrow.Update(elapsedTime);
            right_arrow.Update(elapsedTime);
            if (name_object != null)
                name_object.Update(elapsedTime);
            option_object.Update(elapsedTime);
            base.Update(elapsedTime);
        }

        /// <summary>
        /// Handles the selection of the "left" arrow.
        /// </summary>
        /// <param name="index">Index of the newly selected option.</param>
        public void SelectLeft(int index)
        {
            left_arrow.OnConfirm();
            option_object.TextIndex = index;
        }

        /// <summary>
        /// Handles the selection of the "right" arrow.
        /// </summary>
        /// <param name="index">Index of the newly selected option.</param>
        public void SelectRight(int index)
        {
            right_arrow.OnConfirm();
            option_object.TextIndex = index;
        }

        /// <summary>
        /// Handles the selection of a new index.
        /// </summary>
        /// <param name="index">Index of the newly selected option.</param>
        public void SelectIndex(int index)
        {
            // The arrow that animates follows the direction of the change. Re-selecting the
            // current index animates neither arrow.
            if (index < option_object.TextIndex)
                left_arrow.OnConfirm();
            else if (index > option_object.TextIndex)
                right_arrow.OnConfirm();
            option_object.TextIndex = index;
        }

        protected internal override void OnSelect()
        {
            if (name_object != null)
                name_object.OnSelect();
            option_object.OnSelect();
            left_arrow.OnSelect();
            right_arrow.OnSelect();
            base.OnSelect();
        }

        protected internal override void OnDeselect()
        {
            if (name_object != null)
                name_object.OnDeselect();
            option_object.OnDeselect();
            left_arrow.OnDeselect();
            right_arrow.OnDeselect();
            base.OnDeselect();
        }

        /// <summary>
        /// Event raised when the option is hit with the left arrows.
        /// </summary>
        public event EventHandler<EventArgs> Left;

        /// <summary>
        /// Raises the Left event.
        /// </summary>
        protected internal void OnLeft(bool loop)
        {
            if (Left != null)
                Left(this, EventArgs.Empty);
        }

        /// <summary>
        /// Event raised when the option is hit with the right arrows.
        /// </summary>
        public event EventHandler<EventArgs> Right;

        /// <summary>
        /// Raises the Right event.
        /// </summary>
        protected internal void OnRight(bool loop)
        {
            if (Right != null)
                Right(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the font to use for the option text.
        /// </summary>
        public SpriteFont Font
        {
            set
            {
                if (name_object != null)
                    name_object.Font = value;
                option_object.Font = value;
            }
        }

        /// <summary>
        /// Sets the scale to use for the option text.
        /// </summary>
        public float Scale
        {
            set
            {
                if (name_object != null)
                    name_object.Scale = value;
                option_object.Scale = value;
            }
        }

        /// <summary>
        /// Only the value button's texture changes. The name button keeps its own.
        /// </summary>
        public Texture2D Texture
        {
            set
            {
                if (option_object != null)
                    option_object.Button.Texture = value;
            }
        }
    }
}
