using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class LogoScreen : GameScreen
    {
        /// <summary>
        /// Milliseconds counted while this screen is active; time spent under another screen does
        /// not count.
        /// </summary>
        int timer;

        public LogoScreen()
        {
            AddObject(new ZalnoroLogo());
        }

        /// <summary>
        /// Repeated after certain number of milliseconds
        /// </summary>
        /// <param name="gameTime">Timer information</param>
        /// <param name="otherScreenHasFocus">Is the game paused?</param>
        /// <param name="coveredByOtherScreen">Is the screen covered?</param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (IsActive)
            {
                timer += gameTime.ElapsedGameTime.Milliseconds;

                // Once 1.5 seconds are reached the timer is not reset, so on any later update that
                // still sees this screen active the load would be asked for again.
                if (timer >= 1500)
                {
                    LoadingScreen.Load(false, null, new BackgroundScreen(), new MainMenuScreen());
                    SoundManager.ChangeSong(GameMusic.MainTheme);
                }
            }

            // Passes false for covered so the logo keeps updating and drawing even while covered.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
    }
}
