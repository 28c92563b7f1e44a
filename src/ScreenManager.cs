/*
 * A static screen manager keeps the ordered list of game screens along with game-wide flags and
 * round counters. Update walks a copy of the list from the top down, so only the topmost live
 * screen handles input and the screens below learn they are covered. Draw walks the list from the
 * bottom up, so later screens draw over earlier ones. Initialize must run before LoadContent,
 * which reads Game, and screens added before Initialize are loaded only when LoadContent runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    #region Screen Managers

    public static class ScreenManager
    {
        #region Initialization

        public static GraphicsDevice GraphicsDevice { get; set; }
        public static Random Random {get; set;}
        public static Game Game { get; set; }

        public static bool DrawHitboxes = false;
        public static bool DynamicZoom = true;
        /// <summary>
        /// Round counts up from StartRound, and ResetGame puts it back there.
        /// </summary>
        public static int Round = 0, StartRound = 0;
        public static bool WildSnare = false;

        static List<GameScreen> screens = new List<GameScreen>();
        static List<GameScreen> screensToUpdate = new List<GameScreen>();

        public static Texture2D blankTexture;

        static bool isInitialized;
        
        public static void ResetGame()
        {
            Round = ScreenManager.StartRound;
            PlayerManager.Initialize();
            // Clears all nine controller mapping flags.
            for (int i = 0; i < 9; i++)
                InputManager.ControllerHasBeenMapped[i] = false;
            Options.CurrentBiome = Options.StartingBiome;
            Scoring.ResetScore();
            PlayerSelectScreen.winAgainst3HardAICount = PlayerSelectScreen.winAgainst3CrazyAICount = 0;
        }

        public static bool Is_First_Round
        {
            get
            {
                return (Round == StartRound);
            }
        }

        public static bool Is_Last_Round
        {
            get
            {
                // The last round is fixed at 8 and does not depend on StartRound.
                return Round >= 8;
            }
        }

        public static void Initialize(Game game)
        {
            Game = game;
            Random = new Random();
            isInitialized = true;
        }

        #endregion
        #region Content

        public static void LoadContent()
        {
            // FadeBackBufferToBlack needs blankTexture, so LoadContent must run before it.
            TextureManager.GetTexture(MenuTexture.blank, out blankTexture);
            GraphicsDevice = Game.GraphicsDevice;

            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        public static void UnloadContent()
        {
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        #endregion
        #region Updating and Drawing

        public static void Update(GameTime gameTime)
        {
            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
                screensToUpdate.Add(screen);

            // While the game window is inactive, no screen gets input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only screens transitioning on or active can take input or cover the screens
                // beneath them.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        screen.HandleInput();

                        // Marks input as taken so screens lower in the stack do not read it.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                        coveredByOtherScreen = true;
                }
            }
        }

        public static void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            foreach (GameScreen screen in screens)
            {
                // Hidden screens are skipped; list order runs from bottom to top.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;
                screen.Draw(gameTime, spriteBatch);
            }
        }

        #endregion

        #region Screen Creation and Input

        public static void AddScreen(GameScreen screen)
        {
            screen.IsExiting = false;

            if (isInitialized)
                screen.LoadContent();
            
            screens.Add(screen);
        }

        public static void RemoveScreen(GameScreen screen)
        {
            if (isInitialized)
                screen.UnloadContent();

            screens.Remove(screen);
            // Removing the screen from the pending copy as well stops a screen removed during
            // Update from being updated later in the same pass.
            screensToUpdate.Remove(screen);            
        }

        public static GameScreen[] GetScreens()
        {
            // Returns a copy, so callers can add or remove screens while looping over it.
            return screens.ToArray();
        }

        #endregion

        /// <summary>
        /// alpha is expected to be in the range 0 to 255. The byte cast keeps only the low eight
        /// bits, so 300 becomes 44.
        /// </summary>
        public static void FadeBackBufferToBlack(int alpha, SpriteBatch spriteBatch)
        {
            Viewport viewport = Game.GraphicsDevice.Viewport;

            spriteBatch.Begin();
            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color(0, 0, 0, (int)(byte)alpha));
            spriteBatch.End();
        }
    }
    #endregion
}
