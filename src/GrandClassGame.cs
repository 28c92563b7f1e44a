#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Steamworks;

#endregion

namespace Grand_Class_Melee
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class GrandClassGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Static so the static ChangeResolution and ChangeFullscreen can reach them. Both are
        /// usable only after the constructor and Initialize have set them.
        /// </summary>
        static GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        public static bool isBeta = false;
        public static Version Version { get; set; }

        /// <summary>
        /// Milliseconds to keep dropping input after the window regains focus.
        /// </summary>
        private int inactiveTime;
        private static VirtualScreen screen;
        public static bool SteamInitialized = false;
        private SteamScript steamScript;

        private AchievementHelper achivementHelper;
        
        public GrandClassGame()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = Grand_Class_Melee.Window.Width;
            graphics.PreferredBackBufferHeight = Grand_Class_Melee.Window.Height;
            graphics.IsFullScreen = false;
            Content.RootDirectory = "Content";
            Version = new Version(1, 1, 2);
            // Beta whenever the minor version is 1 or less. 1.1.2 gives Minor 1, so isBeta is
            // true.
            isBeta = Version.Minor <= 1;

            steamScript = new SteamScript();

            achivementHelper = new AchievementHelper();
            
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            ScreenManager.Initialize(this);
            TextureManager.Initialize(this);
            SoundManager.Initialize(this);
            PlayerManager.Initialize(this);
            JobManager.Initialize();
            EffectManager.Initialize();

            ScreenManager.AddScreen(new LogoScreen());
            InputManager.Initialize();
            NetworkManager.Initialize();

            // base.Initialize runs LoadContent, so the managers, this virtual screen and the
            // resize handler must exist before saved settings are applied there.
            screen = new VirtualScreen(Grand_Class_Melee.Window.Width, Grand_Class_Melee.Window.Height, GraphicsDevice);
            this.Window.ClientSizeChanged += new EventHandler<EventArgs>(Window_ClientSizeChanged);
            this.Window.AllowUserResizing = true;
            
            base.Initialize();
        }
        
        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            
            Fonts.LoadContent(Content);
            ScreenManager.LoadContent();

            SaveGameData gameData = Cloudsaving.Load();

            SoundManager.MasterVolume = gameData.MasterVolume;
            SoundManager.SoundVolume = gameData.SoundVolume;
            SoundManager.MusicVolume = gameData.MusicVolume;

            // Both values must be set before Change runs, since the values are passed through
            // these static fields.
            AudioVideoOptionsScreen.currentFullscreen = gameData.currentFullscreen;
            AudioVideoOptionsScreen.currentResolution = gameData.currentResolution;
            AudioVideoOptionsScreen.Change();
        }
        
        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            ScreenManager.UnloadContent();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Input is read only when the window is active and the cooldown has run out. Any other
            // frame discards pending input.
            if (IsActive && inactiveTime <= 0)
                InputManager.Update(gameTime);
            else
            {
                InputManager.DropInputs();
                inactiveTime -= gameTime.ElapsedGameTime.Milliseconds;
            }

            // The Steam hooks run only if SteamAPI.Init succeeded in Main, and never in demo mode.
            if (SteamInitialized && !Options.IsDemoMode)
            {
                steamScript.Update();
                achivementHelper.Update();
            }

            // Held at 100 on every frame without focus, so the countdown starts only once focus is
            // back. At about 16 ms per frame, input returns after about 7 frames.
            if (!IsActive)
                inactiveTime = 100;
            SoundManager.Update(gameTime);
            ScreenManager.Update(gameTime);
            screen.Update();
            
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            // The frame is drawn into the virtual screen first. The back buffer is then cleared
            // again, so any area the virtual screen does not cover stays black.
            screen.BeginCapture();
            
            GraphicsDevice.Clear(Color.Black);
            ScreenManager.Draw(gameTime, spriteBatch);
            screen.EndCapture();
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            screen.Draw(spriteBatch);
            
            spriteBatch.End();

            base.Draw(gameTime);
        }

        private void Window_ClientSizeChanged(object sender, EventArgs e)
        {
            screen.PhysicalResolutionChanged();
        }

        public static void ChangeResolution(Point newRes)
        {
            // Always calls ApplyChanges. ChangeFullscreen calls it only when the mode actually
            // changes.
            graphics.PreferredBackBufferWidth = newRes.X;
            graphics.PreferredBackBufferHeight = newRes.Y;
            graphics.ApplyChanges();
            // Called after ApplyChanges so the virtual screen sees the new back buffer size.
            screen.PhysicalResolutionChanged();
        }

        public static void ChangeFullscreen(bool isFullScreen)
        {
            if (graphics.IsFullScreen != isFullScreen)
            {
                graphics.IsFullScreen = isFullScreen;
                graphics.ApplyChanges();
                screen.PhysicalResolutionChanged();
            }
        }

        static void Main(string[] args)
        {
            // Runs before the game is built. On failure the game still runs, with the Steam hooks
            // skipped.
            SteamInitialized = SteamAPI.Init();

            using (GrandClassGame game = new GrandClassGame())
            {
				game.Run();
			}
        }
       
    }
}
