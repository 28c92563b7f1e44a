/*
 * Shows a popup countdown "3", "2", "1", then "GO!" over the center of the screen. On load it also
 * starts the current biome's track. Update lowers the count each time a timer runs out and begins
 * exiting when the count reaches 0, so "GO!" is drawn during the fade-out. Pressing Ok empties the
 * timer so the next tick comes at once. Draw fades the text with the transition alpha and lifts it
 * during transitions.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class CountingScreen : GameScreen
    {
        int timePassed;
        int count;
        
        Vector2 countPosition;

        Vector2 origin1;
        Vector2 origin2;

        public CountingScreen()
        {
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(1.5);

            // The first tick comes after 1000 ms and later ticks every 600 ms. Trace: count
            // becomes 2 at 1000 ms, 1 at 1600 ms, and 0 at 2200 ms, when the exit starts.
            count = 3;
            timePassed = 1000;
        }

        public override void LoadContent()
        {
            countPosition = new Vector2(Window.Width / 2, Window.Height / 2);

            // The origins are half the measured text size, so the text is centered on
            // countPosition.
            origin1 = Fonts.Font.MeasureString("1") / 2;
            origin2 = Fonts.Font.MeasureString("GO!") / 2;

            // Assumes the rb tracks are consecutive enum values in biome order and that biomes start
            // at 1; Biome.Random would give the value before rbWood.
            GameSound sound = GameSound.rbWood + ((int)Options.CurrentBiome - 1);

            SoundManager.PlaySound(sound, true, "Default");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            //Count down; each time the timer runs out, lower the count and exit once it reaches 0.
            timePassed -= gameTime.ElapsedGameTime.Milliseconds;
            if (timePassed <= 0)
            {
                timePassed = 600;

                count--;

                // Update can keep ticking while the screen fades out, so count may drop below 0.
                // The IsExiting check ensures ExitScreen is requested only once, and Draw's count
                // <= 0 test keeps showing "GO!".
                if (!IsExiting && count <= 0)
                {
                    ExitScreen();
                }
            }

            //Invoke the base update function.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            //Setting up SpriteBatch
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            Color color = Color.White;
            // With NonPremultiplied blending, the alpha channel of the draw color is what fades
            // the text.
            color.A = TransitionAlpha;
            
            // Squaring TransitionPosition eases the motion, and the text rises by up to 256
            // pixels. Trace: a position of 0.5 gives 0.25 * 256 = 64 pixels above center.
            float transPos = (float)Math.Pow(TransitionPosition, 2);
            Vector2 position = countPosition;
            if (ScreenState == ScreenState.TransitionOn)
            {
                position.Y -= transPos * 256.0f;
            }
            else
            {
                position.Y -= transPos * 256.0f;
            }

            if (count <= 0)
            {
                spriteBatch.DrawString(Fonts.Font, "GO!", position, color, 0.0f, origin2, Fonts.scale_RoundCount, SpriteEffects.None, 0.0f);
            }
            else
            {
                spriteBatch.DrawString(Fonts.Font, count + "", position, color, 0.0f, origin1, Fonts.scale_RoundCount, SpriteEffects.None, 0.0f);
            }
            spriteBatch.End();
        }

        public override void HandleInput()
        {
            if (InputManager.IsActionTriggered(InputAction.Ok))
            {
                // Zeroing the timer makes the next Update tick immediately, so each press skips
                // the rest of the current step.
                timePassed = 0;
            }

            base.HandleInput();
        }
    }
}
