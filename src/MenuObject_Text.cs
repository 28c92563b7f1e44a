/*
 * Draws one line of menu text with its own font and scale, fading with the object's transition
 * alpha. When hasOrigin is set, assigning Text recenters the origin on the measured text, so
 * Position marks its middle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class MenuObject_text : MenuObject
    {
        #region Fields
        private string text;
        private Vector2 origin;
        private bool hasOrigin;

        private float fontScale;
        #endregion

        #region Properties
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Underscores become spaces, and a null value throws here. The origin is
                // recomputed only in this setter, so Font must be set first, as the constructor
                // does; a later Font change keeps the old origin until Text is set again.
                text = value.Replace('_', ' ');

                if (hasOrigin)
                {
                    origin = Font.MeasureString(text) / 2;
                }
            }
        }

        public SpriteFont Font
        {
            get;
            set;
        }
        #endregion

        #region Initialization
        public MenuObject_text(string text, float fontScale, Vector2 position, bool hasOrigin = true)
            : base(position)
        {
            this.hasOrigin = hasOrigin;
            Font = Fonts.Font;
            Text = text;
            MenuColor = Color.White;
            this.fontScale = fontScale;
        }
        #endregion

        #region Update
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            Color temp = MenuColor;
            temp.A = TransitionAlpha;

            // origin is in unscaled pixels, so fontScale shrinks or grows the text around that
            // point.
            spriteBatch.DrawString(Font, Text, Position, temp, 0.0f, origin, fontScale, SpriteEffects.None, 0.0f);

            base.Draw(elapsedTime, spriteBatch);
        }
        #endregion
    }
}
