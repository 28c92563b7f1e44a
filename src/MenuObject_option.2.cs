using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    //Used for mutliple options
    class MenuObject_option:MenuObject
    {
        Vector2 boundingBox;
        MenuText titleText;
        MenuText rightText;
        MenuText leftText;
        string[] rightOptions;

        public string Text
        {
            // Replaces only the first line of the displayed value.
            set { rightText.RawText[0] = value; }
        }

        /// <summary>
        /// optionSelected must index rightOptions, otherwise the constructor throws.
        /// </summary>
        public MenuObject_option(string titleText, Vector2 position, float scale, Vector2 boundingBox, int optionSelected, string[] rightOptions)
        {
            this.boundingBox = boundingBox;
            this.rightOptions = rightOptions;

            this.titleText = new MenuText(position, scale, Fonts.menuFont, Color.White, titleText);
            // The value text sits to the right of the title and is centred, so strings of
            // different widths line up; the "<" marker is placed 30 scaled pixels to the left of
            // its centre.
            this.rightText = new MenuText(position + new Vector2(240*scale, 0), scale, Fonts.menuFont, Color.White, rightOptions[optionSelected]);
            this.rightText.Halign = TextAlign.Center;
            this.leftText = new MenuText(position + new Vector2(210 * scale, 0), scale, Fonts.menuFont, Color.White, "<");

            this.titleText.ShadowDepth = 4f;
            this.rightText.ShadowDepth = 4f;
            this.leftText.ShadowDepth = 4f;
        }

        //Function that is called when the option's left value is selected.
        public void SelectLeft(int optionSelected)
        {
            // The caller passes an index that has already wrapped. OnSelect restarts the
            // selected-state visuals so the change is shown.
            rightText.RawText[0] = rightOptions[optionSelected];
            OnSelect();
        }
        //Function that is called when the option's right value is selected.
        public void SelectRight(int optionSelected)
        {
            rightText.RawText[0] = rightOptions[optionSelected];
            OnSelect();
        }

        public override void HandleInput()
        {
            

            base.HandleInput();
        }

        public override void Update(int elapsedTime)
        {
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            titleText.Draw(spriteBatch, MenuColor);
            rightText.Draw(spriteBatch, MenuColor);
            leftText.Draw(spriteBatch, MenuColor);

            base.Draw(elapsedTime, spriteBatch);

        }
    }
}
