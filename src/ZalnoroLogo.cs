/*
 * Draws a logo texture at full size, centered on the window. LoadContent has to run before
 * Initialize, which uses the texture size to put the origin at the middle so the position marks
 * the image center.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    internal class ZalnoroLogo : DrawableObject
    {
        private Texture2D logo;
        private Vector2 position;
        private Vector2 origin;

        public ZalnoroLogo() : base("Zalnoro logo") { }
        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            logo = content.Load<Texture2D>("Textures/Menu/zalnoro_logo");
            base.LoadContent(content);
        }
        public override void Initialize()
        {
            origin = new Vector2(logo.Width / 2, logo.Height / 2);
            position = new Vector2(Window.Width / 2, Window.Height / 2);
            base.Initialize();
        }
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(logo, position, null, DrawColor, 0f, origin, 1f, SpriteEffects.None, 0.2f);
            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
