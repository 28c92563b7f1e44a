#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Grand_Class_Melee
{
    /// <summary>
    /// Shown between screens. It waits for the other screens to leave, animates a dot counter, then
    /// swaps in the requested screens after 3000 ms of accumulated time.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        #region Private Variables

        bool loadingIsSlow;
        bool otherScreensAreGone;
        string message;

        int timePassed = 0;
        int timePassed2 = 0;

        GameScreen[] screensToLoad;

        #endregion

        #region Constructor

        private LoadingScreen(bool loadingIsSlow,
                                      GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;
            // A fast load starts the timer already at the 3000 ms threshold, so the target screens
            // are added on the first update after the old screens are gone. A slow load waits the
            // full three seconds.
            if (!loadingIsSlow)
                timePassed2 = 3000;
            else
                otherScreensAreGone = false;

            message = "Loading";

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        #endregion


        #region Public Static Functions
        /// <summary>
        /// The method to load the loading screen.
        /// </summary>
        /// <param name="loadingIsSlow">Determines if the loading process is slow.</param>
        /// <param name="controllingPlayer">The controlling player, if any.</param>
        /// <param name="screensToLoad">The screens that we want to load.</param>
        public static void Load(bool loadingIsSlow,
                                        PlayerIndex? controllingPlayer,
                                        params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in ScreenManager.GetScreens())
                screen.ExitScreen();

            // Create and activate the loading screen.
            LoadingScreen loadingScreen = new LoadingScreen(
                loadingIsSlow, screensToLoad);

            // The old screens only begin transitioning off here; the loading screen detects in
            // Draw when it is the last one left.
            ScreenManager.AddScreen(loadingScreen);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Update method for loading the content.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                             bool coveredByOtherScreen)
        {
            // Nothing advances until Draw has seen this screen active and alone, so the timers
            // exclude the old screens' transition-off time.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the screens are gone...
            if (otherScreensAreGone)
            {
                timePassed += gameTime.ElapsedGameTime.Milliseconds;
                timePassed2 += gameTime.ElapsedGameTime.Milliseconds;

                // The checks cascade, so the last satisfied one wins. For example, at 250 ms the
                // message ends as "Loading..". Past 500 ms it wraps to zero and restarts with no
                // dots.
                if (timePassed > 100)
                    message = "Loading.";
                if (timePassed > 200)
                    message = "Loading..";
                if (timePassed > 300)
                    message = "Loading...";
                if (timePassed > 400)
                    message = "Loading....";
                if (timePassed > 500)
                {
                    timePassed = 0;
                    message = "Loading";
                }

                // Any screen passed as null is skipped rather than added.
                if (timePassed2 >= 3000)
                {
                    // Remove the loading screen.
                    ScreenManager.RemoveScreen(this);

                    // Add all the screens that we want to load.
                    foreach (GameScreen screen in screensToLoad)
                        if (screen != null)
                            ScreenManager.AddScreen(screen);

                    // Once the load has finished, we use ResetElapsedTime to tell
                    // the game's timing mechanism that we have just finished a very long frame, 
                    // and that it should not try to catch up.
                    ScreenManager.Game.ResetElapsedTime();
                }
            }
        }


        /// <summary>
        /// Draws the screen content
        /// </summary>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The flag is set from Draw rather than Update and is never cleared; the screen count
            // includes this screen, so 1 means only it remains.
            if (ScreenState == ScreenState.Active &&
                ScreenManager.GetScreens().Length == 1)
            {
                otherScreensAreGone = true;
            }

            // Only render if the loading is slow...
            if (loadingIsSlow)
            {
                SpriteFont font = Fonts.Font;
                Color color = new Color(255, 255, 255, (int)TransitionAlpha);

                // The text origin is the string's centre, so it is centred on a point a quarter
                // across and three quarters down the window, at half scale.
                Vector2 textPosition = new Vector2(Window.Width / 4,
                    Window.Height * 3 / 4);
                // drawing the prompt...
                spriteBatch.Begin();
                spriteBatch.DrawString(font, message, textPosition,
                                           color, 0, (font.MeasureString(message) / 2),
                                           0.5f, SpriteEffects.None, 0);
                spriteBatch.End();
            }
        }

        public override void HandleInput()
        {
            // Pressing Ok forces the timer to the threshold to skip the wait. The swap still
            // happens only once the other screens are gone.
            if (InputManager.IsActionTriggered(InputAction.Ok))
                timePassed2 = 3000;
            base.HandleInput();
        }

        #endregion
    }
}
