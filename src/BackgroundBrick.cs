/*
 * Draws a tiled brick backdrop that drifts along a slowly turning direction. Initialize reads the
 * texture size, so LoadContent must run first. Initialize sizes the grid and seeds a random start
 * phase. Update turns that phase into a small velocity and wraps the offset into one 32-pixel
 * step. Draw stamps the grid shifted by that offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class BackgroundBrick : DrawableObject
    {
        Texture2D brickTexture;
        int widthCount;
        int heightCount;
        Vector2 brickPosition;
        Vector2 origin;

        int moveTimer;

        public BackgroundBrick() : base("Background Brick") { }

        public override void LoadContent(ContentManager content)
        {
            brickTexture = content.Load<Texture2D>("Textures/Menu/brick");
            base.LoadContent(content);
        }

        public override void Initialize()
        {
            origin = new Vector2(brickTexture.Width / 2, brickTexture.Height / 2);
            // origin is half the texture size, and bricks are drawn at half scale, so half the
            // texture is one step. With a 64-pixel texture and an 800-wide window this gives
            // 800/32+2 = 27 columns, and Draw starts one further left at -1.
            widthCount = Window.Width / (int)origin.X + 2;
            heightCount = Window.Height / (int)origin.Y + 2;
            brickPosition = new Vector2();
            Random r = new Random();
            moveTimer = r.Next(200000);
            base.Initialize();
        }

        public override void Update(int elapsedTime)
        {
            // The timer wraps every 200000 ms, so the velocity direction makes one full turn per
            // period. For example, 50000 gives angle π/2 and velocity (0, .4) after scaling.
            moveTimer = (moveTimer + elapsedTime) % 200000;
            Vector2 velocity = new Vector2((float)Math.Cos((moveTimer / 200000f) * 2 * Math.PI), (float)Math.Sin((moveTimer / 200000f) * 2 * Math.PI));
            velocity *= .4f;
            brickPosition += velocity;
            // Keeping the offset inside 0–32 lets the fixed grid, which starts at -1, keep
            // covering the screen however long it drifts.
            if (brickPosition.X < 0)
                brickPosition.X += 32;
            if (brickPosition.Y < 0)
                brickPosition.Y += 32;
            if (brickPosition.X >= 32)
                brickPosition.X -= 32;
            if (brickPosition.Y >= 32)
                brickPosition.Y -= 32;
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            for (int x = -1; x < widthCount; x++)
                for (int y = -1; y < heightCount; y++)
                    spriteBatch.Draw(brickTexture, new Vector2(x * 32, y * 32) + brickPosition, null, DrawColor, 0, origin, .5f, SpriteEffects.None, 1);

            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
