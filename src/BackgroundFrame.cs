/*
 * Draws a menu background as two textures, one stretched over each half of the window. LoadContent
 * loads both textures, Initialize sizes the halves from the window, and Draw paints them tinted by
 * DrawColor so the screen's fade carries over.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class BackgroundFrame : DrawableObject
    {
        Texture2D leftFrame,
            rightFrame;
        Rectangle leftRectangle, rightRectangle;

        public BackgroundFrame()
            : base("Background frame")
        {
        }

        public override void LoadContent(ContentManager content)
        {
            leftFrame = content.Load<Texture2D>("Textures/Menu/frame_title_left");
            rightFrame = content.Load<Texture2D>("Textures/Menu/frame_title_right");
            // The base call sets Loaded, so overrides must keep it.
            base.LoadContent(content);
        }

        public override void Initialize()
        {
            // Halving uses integer division: a 1281-pixel-wide window gives halves 640 wide, and
            // the right half starts at 640 and ends at 1280.
            leftRectangle = new Rectangle(0, 0, Window.Width / 2, Window.Height);
            rightRectangle = new Rectangle(Window.Width / 2, 0, Window.Width / 2, Window.Height);
            base.Initialize();
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // Both halves share layer depth 0.1, which only orders them against other sprites when
            // the batch sorts by depth.
            spriteBatch.Draw(leftFrame, leftRectangle, null, DrawColor, 0, Vector2.Zero, SpriteEffects.None, 0.1f);
            spriteBatch.Draw(rightFrame, rightRectangle, null, DrawColor, 0, Vector2.Zero, SpriteEffects.None, 0.1f);
            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
