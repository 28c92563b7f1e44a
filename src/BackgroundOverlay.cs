/*
 * Animates a layered menu frame. Three left panels slide in from off the left edge and three right
 * panels from off the right edge until they meet at the screen's center line, while a gradient
 * stays fixed on the right half. Initialize sets the starting rectangles from the window size.
 * LoadContent must run before Draw so the textures exist. Update moves the front pair first, then
 * the middle pair, then the back pair. Draw renders all seven sprites with fixed layer depths, so
 * they stack in layers whenever the caller's SpriteBatch sorts by depth.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    class BackgroundOverlay : DrawableObject
    {
        /// <summary>
        /// Each side has back, middle and front layers, each with its own texture and rectangle, so
        /// each layer can start moving at a different time.
        /// </summary>
        Texture2D leftFrame_back;
        Texture2D leftFrame_middle;
        Texture2D leftFrame_front;
        Texture2D rightFrame_back;
        Texture2D rightFrame_middle;
        Texture2D rightFrame_front;
        Texture2D right_gradient;

        Rectangle leftRectangle_back;
        Rectangle leftRectangle_middle;
        Rectangle leftRectangle_front;
        Rectangle rightRectangle_back;
        Rectangle rightRectangle_middle;
        Rectangle rightRectangle_front;
        Rectangle rightRectangle_gradient;

        /// <summary>
        /// Slide speeds in pixels per millisecond of elapsed time. At 1.0, a 16 ms frame moves a
        /// panel 16 pixels, and a 640-pixel-wide panel takes about 640 ms of movement to settle.
        /// </summary>
        float backRate = 1.0f;
        float middleRate = 1.0f;
        float frontRate = 1.0f;

        /// <summary>
        /// Total time since the overlay was created. It is never reset, so each layer starts moving
        /// only once and then stays clamped at its resting place.
        /// </summary>
        int m_elapsedTime = 0;

        public BackgroundOverlay()
            : base("Background overlay")
        {
        }

        public override void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
        {
            leftFrame_back = content.Load<Texture2D>("Textures/Menu/mainmenu_left_back");
            leftFrame_middle = content.Load<Texture2D>("Textures/Menu/mainmenu_left_middle");
            leftFrame_front = content.Load<Texture2D>("Textures/Menu/mainmenu_left_front");
            rightFrame_back = content.Load<Texture2D>("Textures/Menu/mainmenu_right_back");
            rightFrame_middle = content.Load<Texture2D>("Textures/Menu/mainmenu_right_middle");
            rightFrame_front = content.Load<Texture2D>("Textures/Menu/mainmenu_right_front");
            right_gradient = content.Load<Texture2D>("Textures/Menu/mainmenu_right_gradient");
            base.LoadContent(content);
        }

        public override void Initialize()
        {
            // Left panels start one half-width left of the screen, so they are fully hidden. With
            // a 1280-pixel window: X = -640, width 640, and they come to rest at X = 0.
            leftRectangle_back = new Rectangle(-Window.Width / 2, 0, Window.Width / 2, Window.Height);
            leftRectangle_middle = new Rectangle(-Window.Width / 2, 0, Window.Width / 2, Window.Height);
            leftRectangle_front = new Rectangle(-Window.Width / 2, 0, Window.Width / 2, Window.Height);
            // Right panels start at the right edge, fully hidden, and come to rest at X =
            // Window.Width / 2, covering the right half.
            rightRectangle_back = new Rectangle(Window.Width, 0, Window.Width / 2, Window.Height);
            rightRectangle_middle = new Rectangle(Window.Width, 0, Window.Width / 2, Window.Height);
            rightRectangle_front = new Rectangle(Window.Width, 0, Window.Width / 2, Window.Height);
            // The gradient starts at its resting place on the right half, and Update never moves
            // it.
            rightRectangle_gradient = new Rectangle(Window.Width / 2, 0, Window.Width / 2, Window.Height);
            
            base.Initialize();
        }

        public override void Update(int elapsedTime)
        {
            m_elapsedTime += elapsedTime;
            // The thresholds are checked against the total that already includes this frame. The
            // front layer starts after 100 ms, the middle after 400 ms and the back after 600 ms,
            // so the front panels lead the slide.
            if (m_elapsedTime > 600)
            {
                // Math.Min caps X at 0 so the panel stops flush with the left edge. The float
                // result is truncated back to int. Trace: X = -640 with a 16 ms step gives -624.
                leftRectangle_back.X = (int)Math.Min(leftRectangle_back.X + elapsedTime * backRate, 0.0f);
                // Math.Max stops the right panel at the center line instead of letting it run past
                // it.
                rightRectangle_back.X = (int)Math.Max(rightRectangle_back.X - elapsedTime * backRate, Window.Width / 2);
            }
            if (m_elapsedTime > 400)
            {
                leftRectangle_middle.X = (int)Math.Min(leftRectangle_middle.X + elapsedTime * middleRate, 0.0f);
                rightRectangle_middle.X = (int)Math.Max(rightRectangle_middle.X - elapsedTime * middleRate, Window.Width / 2);
            }
            if (m_elapsedTime > 100)
            {
                leftRectangle_front.X = (int)Math.Min(leftRectangle_front.X + elapsedTime * frontRate, 0.0f);
                rightRectangle_front.X = (int)Math.Max(rightRectangle_front.X - elapsedTime * frontRate, Window.Width / 2);
            }
            base.Update(elapsedTime);
        }

        public override void Draw(int elapsedTime, SpriteBatch spriteBatch)
        {
            // Depths run 0.13 for back, 0.12 for middle, 0.11 for front and 0.1 for the gradient.
            // The same order is used on both sides, and the tint comes from the base class's
            // DrawColor.
            spriteBatch.Draw(leftFrame_back, leftRectangle_back, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.13f);
            spriteBatch.Draw(leftFrame_middle, leftRectangle_middle, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.12f);
            spriteBatch.Draw(leftFrame_front, leftRectangle_front, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.11f);
            spriteBatch.Draw(rightFrame_back, rightRectangle_back, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.13f);
            spriteBatch.Draw(rightFrame_middle, rightRectangle_middle, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.12f);
            spriteBatch.Draw(rightFrame_front, rightRectangle_front, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.11f);
            spriteBatch.Draw(right_gradient, rightRectangle_gradient, null, DrawColor, 0.0f, Vector2.Zero, SpriteEffects.None, 0.1f);
            
            base.Draw(elapsedTime, spriteBatch);
        }
    }
}
