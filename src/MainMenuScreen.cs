/*
 * Builds the title menu: decorative objects, then Local Battle, Options, How To Play and Exit Game
 * buttons, and, outside demo mode, two arrow sprites beside the first button. Left and Right on
 * the first button cycle the static battle mode and its label, and confirming hands that mode to
 * PlayerSelectScreen. The handlers that open another screen store the target in nextScreen and a
 * countdown of 80 in nextScreenTimer. HandleInput skips its own Up/Down handling while that
 * countdown is above zero, and Update calls ScreenManager.ResetGame once, the first time the
 * screen runs uncovered.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Grand_Class_Melee
{
    class MainMenuScreen : MenuScreen
    {
        public static BattleMode battle;

        private MenuObject_texture left_arrow;
        private MenuObject_texture right_arrow;
        private bool hasInitialized = false;

        public MainMenuScreen() : base("Main Menu", false)
        {
            this.AddObject(new BackgroundFrame());
            this.AddObject(new BackgroundOverlay());
            this.AddObject(new VersionText());
            this.AddObject(new GCMLogo());
            // Demo mode shows its own label instead of the early access text; isBeta is only
            // consulted outside demo mode.
            if (Options.IsDemoMode)
            {
                this.AddObject(new DemoModeText(new Vector2(Window.Width * 0.68f, Window.Height * 0.45f), 0.3f));
            }
            else if(GrandClassGame.isBeta)
            {
                this.AddObject(new EarlyAccessText());
            }
            // Setup Buttons

            this.buffer = 8;
            
            // Buttons are centred horizontally, starting 32 pixels below the window centre; the
            // arrows sit 210 pixels either side of this point.
            Vector2 position = new Vector2(Window.Width / 2, (Window.Height / 2) + 32);
            Vector2 size = new Vector2(356, 40);
            float scale = Fonts.scale_OptionsMenu;
            // The three labels belong to the battle modes; the Left/Right handlers set TextIndex
            // to the mode's integer value to pick one.
            MenuObject_button startGame = new MenuObject_button(ButtonStyle.Blueframe, position + currentHeight, scale, size, "Local Battle", "Team Quickbattle", "FFA Quickbattle");
            startGame.Confirm += new EventHandler<EventArgs>(this.StartGameConfirm);
            startGame.Select += new EventHandler<EventArgs>(localGame_Select);
            startGame.Deselect += new EventHandler<EventArgs>(localGame_Deselect);
            menuObjects.Add(startGame);
            Texture2D temp;
            if (!Options.IsDemoMode)
            {
                startGame.UponLeft += new EventHandler<EventArgs>(localGame_UponLeft);
                startGame.UponRight += new EventHandler<EventArgs>(localGame_UponRight);

                TextureManager.GetTexture(MenuTexture.menu_arrow_small, out temp);
                // Each arrow uses 48 by 80 cells. The left arrow uses row 0, with an idle frame at
                // column 0 and a non-looping confirm over columns 1 to 2; the right arrow uses the
                // same columns on row 1. Both start deselected.
                left_arrow = new MenuObject_texture(temp, new Point(48, 80), position - new Vector2(210, 0), new Animation("Idle"), new Animation("Confirm", new Point(1, 0), new Point(2, 0), false));

                right_arrow = new MenuObject_texture(temp, new Point(48, 80), position + new Vector2(210, 0), new Animation("Idle", new Point(0, 1)), new Animation("Confirm", new Point(1,1), new Point(2,1), false));
                left_arrow.OnDeselect();
                right_arrow.OnDeselect();
            }

            MenuObject_button multiplayer = new MenuObject_button(ButtonStyle.Blueframe, position + currentHeight, scale, size, "Online Battle", "Coming soon!");
            multiplayer.Select += new EventHandler<EventArgs>(MultiplayerMenuSelect);
            multiplayer.Deselect += new EventHandler<EventArgs>(MultiplayerMenuDeselect);
            multiplayer.Confirm += new EventHandler<EventArgs>(MultiplayerMenuConfirm);

            MenuObject_button startOptions = new MenuObject_button(ButtonStyle.Blueframe,  position + currentHeight, scale, size, "Options");
            startOptions.Confirm += new EventHandler<EventArgs>(this.OptionsConfirm);
            menuObjects.Add(startOptions);

            MenuObject_button howToPlay = new MenuObject_button(ButtonStyle.Blueframe, position + currentHeight, scale, size, "How To Play");
            howToPlay.Confirm += new EventHandler<EventArgs>(this.tutorial_Confirm);
            menuObjects.Add(howToPlay);

            MenuObject_button quitGame = new MenuObject_button(ButtonStyle.Blueframe, position + currentHeight, scale, size, "Exit Game");
            quitGame.Confirm += new EventHandler<EventArgs>(this.OnCancel);
            menuObjects.Add(quitGame);

            // Only the first button starts selected. The arrows are added after this loop, so they
            // are not deselected here and end up at indices 4 and 5, after the four buttons at 0
            // to 3.
            menuObjects[0].OnSelect();
            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }

            if (!Options.IsDemoMode)
            {
                menuObjects.Add(left_arrow);
                menuObjects.Add(right_arrow);
            }
            // The mode is reset to Battle each time a main menu is built, because battle is static
            // and outlives earlier menus.
            battle = BattleMode.Battle;
        }

        void localGame_UponRight(object sender, EventArgs e)
        {
            // Steps through the three modes and wraps from RankedFFA back to Battle. UponLeft wraps
            // the other way, from Battle to RankedFFA.
            battle = (BattleMode) (((int)battle) + 1);
            if (battle > BattleMode.RankedFFA)
                battle = BattleMode.Battle;

            right_arrow.OnConfirm();
            SoundManager.PlaySound(GameSound.Select, false);
            var button = (MenuObject_button) sender;
            // The label index is the mode's integer value, so the enum's values from Battle to
            // RankedFFA must index the button's three labels.
            button.TextIndex = (int) battle;
        }

        void localGame_UponLeft(object sender, EventArgs e)
        {
            // Mirrors UponRight: stepping below Battle wraps to RankedFFA, then the left arrow
            // plays its confirm animation.
            battle = (BattleMode)(((int)battle) - 1);
            if (battle < BattleMode.Battle)
                battle = BattleMode.RankedFFA;

            left_arrow.OnConfirm();
            SoundManager.PlaySound(GameSound.Select, false);
            var button = (MenuObject_button)sender;
            button.TextIndex = (int)battle;
        }

        /// <summary>
        /// The arrows look selected only while the Local Battle button is. In demo mode they were
        /// never created, so both handlers skip them.
        /// </summary>
        void localGame_Deselect(object sender, EventArgs e)
        {
            if (!Options.IsDemoMode)
            {
                left_arrow.OnDeselect();
                right_arrow.OnDeselect();
            }
        }

        void localGame_Select(object sender, EventArgs e)
        {
            if (!Options.IsDemoMode)
            {
                left_arrow.OnSelect();
                right_arrow.OnSelect();
            }
        }

        void tutorial_Confirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, false);
            nextScreenTimer = 80;
            nextScreen = new TutorialScreen();
        }

        void credits_Confirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, false);
            nextScreenTimer = 80;
            nextScreen = new CreditsScreen();
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // hasInitialized makes the reset run at most once per menu instance. Waiting until
            // nothing covers the screen delays it until the menu is shown.
            if (!hasInitialized && !coveredByOtherScreen)
            {
                hasInitialized = true;
                ScreenManager.ResetGame();
            }
                
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        public override void HandleInput()
        {
            if (nextScreenTimer <= 0)
            {
                // Up and Down wrap among the four buttons at indices 0 to 3: Down from 3 goes to 0
                // and Up from 0 goes to 3. At index 4, the first arrow, both keys keep the index
                // unchanged. The new value is written only if it differs.
                int newIndex = SelectedIndex;
                if (InputManager.IsActionTriggered(InputAction.Down))
                {
                    newIndex++;
                    if (SelectedIndex == 3)
                        newIndex = 0;
                    if (SelectedIndex == 4)
                        newIndex = SelectedIndex;
                } 
                else if (InputManager.IsActionTriggered(InputAction.Up))
                {
                    newIndex--;
                    if (SelectedIndex == 4)
                        newIndex = SelectedIndex;
                    if (SelectedIndex == 0)
                        newIndex = 3;
                }

                if (newIndex != SelectedIndex)
                    SelectedIndex = newIndex;
            }

            base.HandleInput();
        }
        
        void StartGameConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, false);
            nextScreenTimer = 80;
            // Passes the mode last chosen with the arrows, which is Battle unless the player
            // changed it on this menu.
            nextScreen = new PlayerSelectScreen(battle);
        }

        void MultiplayerMenuConfirm(object sender, EventArgs e)
        {
            // Confirming opens the multiplayer menu only while the G key is down; otherwise
            // nothing happens, not even a sound.
            if (InputManager.IsKeyPressed(Keys.G))
            {
                SoundManager.PlaySound(GameSound.Select, false);
                nextScreenTimer = 80;
                nextScreen = new MultiplayerMenuScreen();
            }
        }

        void MultiplayerMenuSelect(object sender, EventArgs e)
        {
            if (sender is MenuObject_button)
            {
                MenuObject_button mb = (MenuObject_button)sender;
                // Index 1 is the "Coming soon!" text, shown while the button is selected; Deselect
                // below returns it to "Online Battle".
                mb.TextIndex = 1;
            }
        }

        void MultiplayerMenuDeselect(object sender, EventArgs e)
        {
            if (sender is MenuObject_button)
            {
                MenuObject_button mb = (MenuObject_button)sender;
                mb.TextIndex = 0;
            }
        }

        void OptionsConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);
            nextScreenTimer = 80;
            nextScreen = new OptionsMenuScreen();
        }

        protected override void OnCancel()
        {
            // Exiting goes through a confirmation box; only its Accepted event, handled below,
            // closes the game.
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Exit the game?", true, true);
            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;
            ScreenManager.AddScreen(confirmExitMessageBox);
        }

        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            ScreenManager.Game.Exit();
        }
    }
}
