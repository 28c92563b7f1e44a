/*
 * Shows the online battle menu: two stacked buttons and a Back button. Only the first button has a
 * confirm handler; it plays the select sound and queues a HostGameScreen behind a nextScreenTimer
 * of 80. While that timer is above zero, HandleInput does not move the selection, but it still
 * calls the base input handling.
 */
using System;
using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class MultiplayerMenuScreen : MenuScreen
    {
        #region Initialization
        public MultiplayerMenuScreen()
            : base("Online Battle", true)
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.7);

            buffer = 24;

            Vector2 buttonSize = new Vector2(260, 48);
            // The first button sits one button height above the middle of the window.
            Vector2 center = new Vector2(Window.Width / 2, (Window.Height / 2) - buttonSize.Y);
            float fontScale = Fonts.scale_OptionsMenu;

            MenuObject_button button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Join Random Game");
            button.Confirm += HostGameConfirm;
            menuObjects.Add(button);

            button = new MenuObject_button(ButtonStyle.Blueframe, center + currentHeight, fontScale, buttonSize, "Join Game");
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
        #endregion

        #region Handle Input
        public override void HandleInput()
        {
            // Selection is frozen while a queued screen switch is still counting down.
            if (nextScreenTimer <= 0)
            {
                int index = SelectedIndex;

                if (InputManager.IsActionTriggered(InputAction.Down))
                {
                    index++;
                }
                else if (InputManager.IsActionTriggered(InputAction.Up))
                {
                    index--;
                }

                if (index != SelectedIndex)
                {
                    SelectedIndex = index;
                }
            }

            base.HandleInput();
        }
        #endregion

        #region Handle Events
        private void HostGameConfirm(object sender, EventArgs e)
        {
            SoundManager.PlaySound(GameSound.Select, true);
            
            // 80 here, against the 40 that OptionsMenuScreen uses for its submenus.
            nextScreenTimer = 80;
            nextScreen = new HostGameScreen();
        }

        private void JoinGameConfirm(object sender, EventArgs e)
        {
            
        }
        #endregion
    }
}
