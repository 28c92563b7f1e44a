/*
 * Top options menu: six buttons that each open a settings or credits screen, plus a Back button.
 * Each confirm handler plays the select sound, builds the target screen, and stores it in
 * nextScreen with 40 in nextScreenTimer. HandleInput moves the selection with Up/Down and
 * otherwise passes Left/Right to the selected item when that item is an option.
 */
using System;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class OptionsMenuScreen : MenuScreen
    {
        public OptionsMenuScreen()
            : base("Options", true)
        {
            buffer = 8;

            Vector2 buttonSize = new Vector2(280, 48);
            // The buttons stack from Y 180 at the horizontal center of the window, with the Back
            // button placed separately near the bottom.
            Vector2 center = new Vector2(Window.Width / 2, 180);
            float fontScale = Fonts.scale_OptionsMenu;

            MenuObject_button button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Audio/Video");
            button.Confirm += VideoOptionsConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Gameplay");
            button.Confirm += GameplayOptionsConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Class Tree");
            button.Confirm += ClassTreeConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Scoring");
            button.Confirm += CustomScoringConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Terrain");
            button.Confirm += TerrainConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Credits");
            button.Confirm += CreditsConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Pinkbrick, new Vector2(Window.Width / 2, Window.Height - 110), fontScale, Vector2.Zero, "Back");
            button.Confirm += OnCancel;
            menuObjects.Add(button);

            // Only the first button starts highlighted; every other one is explicitly deselected.
            menuObjects[0].OnSelect();

            for (int i = 1; i < menuObjects.Count; i++)
            {
                menuObjects[i].OnDeselect();
            }
        }

        public override void HandleInput()
        {
            int index = SelectedIndex;

            // Up/Down takes precedence, and Left/Right is forwarded only when the selected item is
            // a MenuObject_option.
            if (InputManager.IsActionTriggered(InputAction.Down))
            {
                index++;
            }
            else if (InputManager.IsActionTriggered(InputAction.Up))
            {
                index--;
            }
            else if (SelectedObject is MenuObject_option)
            {
                MenuObject_option option = (MenuObject_option)SelectedObject;

                if (InputManager.IsActionTriggered(InputAction.Left))
                {
                    option.OnLeft(true);
                }
                else if (InputManager.IsActionTriggered(InputAction.Right))
                {
                    option.OnRight(true);
                }
            }

            if (index != SelectedIndex)
            {
                SelectedIndex = index;
            }

            // The base input handling runs after the selection change in every frame.
            base.HandleInput();
        }

        /// <summary>
        /// Every target screen is built when its button is confirmed, not when this menu opens, so
        /// each one starts from the state current at that moment.
        /// </summary>
        private void VideoOptionsConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            nextScreen = new AudioVideoOptionsScreen();
        }

        private void GameplayOptionsConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            // A new GameplayOptionsScreen reads Options.IsDemoMode and the stored static
            // selections as it is built here.
            nextScreen = new GameplayOptionsScreen();
        }

        private void ClassTreeConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            nextScreen = new ClassTreeSelectionMenuScreen();
        }

        private void CustomScoringConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            nextScreen = new CustomScoringMenuScreen();
        }

        private void TerrainConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            nextScreen = new TerrainMenuScreen();
        }

        private void CreditsConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);

            nextScreenTimer = 40;
            // Same sound, delay and hand-off as the other submenu buttons.
            nextScreen = new CreditsScreen();
        }
    }
}
