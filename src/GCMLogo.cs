/*
 * Draws the title logo, centered horizontally a third of the way down the window, with a slowly
 * pulsing scale. LoadContent must run before Initialize, which reads the texture size to center
 * the origin.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Grand_Class_Melee
{
    internal class GCMLogo : DrawableObject
    {
        private Texture2D logo;
        private Vector2 position;
        private Vector2 origin;
        private float scale;
        private int timer;


        public GCMLogo() : base("Logo") { }
        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            logo = content.Load<Texture2D>("Textures/Menu/gcm_logo");
            base.LoadContent(content);
        }
        public override void Initialize()
        {
            origin = new Vector2(logo.Width / 2, logo.Height / 2);
            position = new Vector2(Window.Width / 2, Window.Height / 3 - 32);
            base.Initialize();
        }
        public override void Update(int elapsedTime)
        {
            // The timer wraps every 3000 ms. The sine plus 1 runs from 0 to 2, so scale stays
            // between 0.5 and 0.504.
            timer = (timer + elapsedTime) % 3000; //3s 'loop'.
            float sineWave = (float)Math.Sin((timer / 3000f) * 2 * Math.PI) + 1;
            scale = 0.5f + sineWave * 0.002f;
            base.Update(elapsedTime);
        }
        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // Halving the scale here draws the logo at 0.25 to 0.252 of its texture size, pulsing
            // around its center.
            spriteBatch.Draw(logo, position, null, DrawColor, 0f, origin, scale / 2, SpriteEffects.None, 0.2f);
            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
