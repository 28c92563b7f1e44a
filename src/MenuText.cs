using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    /// <summary>
    /// One or more lines of text drawn on a position, centred or left-aligned. The owner draws it
    /// itself; either every line, stacked one line height apart, or a single line chosen by index.
    /// </summary>
    class MenuText
    {
        private string[] text;
        private SpriteFont font;
        private bool leftAligned;

        public string[] Text
        {
            get { return text; }
        }

        /// <summary>
        /// Replaces every line with the one given.
        /// </summary>
        public string SingleText
        {
            set { text = new string[] { value }; }
        }

        public int TextCount
        {
            get { return text.Length; }
        }

        /// <summary>
        /// Falls back to Fonts.Font while no font is set.
        /// </summary>
        public SpriteFont Font
        {
            get { return font ?? Fonts.Font; }
            set { font = value; }
        }

        public float Scale { get; set; }
        public Color Color { get; set; }
        public Vector2 Position { get; set; }

        public MenuText(Vector2 position, float scale, Color color, params string[] texts)
            : this(position, scale, color, false, texts)
        { }

        public MenuText(Vector2 position, float scale, Color color, bool leftAligned, params string[] texts)
        {
            Position = position;
            Scale = scale;
            Color = color;
            this.leftAligned = leftAligned;
            text = texts;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Draw(spriteBatch, Vector2.Zero, Color, -1);
        }

        public void Draw(SpriteBatch spriteBatch, Color color)
        {
            Draw(spriteBatch, Vector2.Zero, color, -1);
        }

        public void Draw(SpriteBatch spriteBatch, Vector2 offset, Color color)
        {
            Draw(spriteBatch, offset, color, -1);
        }

        /// <summary>
        /// Draws line index at Position + offset, or every line when index is -1. A block with no
        /// lines (a button without a caption) draws nothing.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Vector2 offset, Color color, int index)
        {
            if (index >= 0)
            {
                if (index < text.Length)
                    DrawLine(spriteBatch, text[index], Position + offset, color);
                return;
            }
            for (int i = 0; i < text.Length; i++)
                DrawLine(spriteBatch, text[i], Position + offset + new Vector2(0, Font.LineSpacing * Scale * i), color);
        }

        private void DrawLine(SpriteBatch spriteBatch, string line, Vector2 position, Color color)
        {
            // Vertically each line is centred on its position.
            Vector2 size = Font.MeasureString(line);
            Vector2 origin = new Vector2(leftAligned ? 0 : size.X / 2, size.Y / 2);
            spriteBatch.DrawString(Font, line, position, color, 0, origin, Scale, SpriteEffects.None, 0);
        }
    }
}
