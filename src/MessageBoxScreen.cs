/*
 * Shows a popup with a message and, optionally, Accept and Cancel buttons plus a character preview
 * for a job. The constructors store the texts and options, LoadContent turns them into menu
 * objects, and HandleInput routes key presses to those objects or raises the Accepted and Cancel
 * events directly. Button presses reach callers only through those two events, which LoadContent
 * wires to the buttons. When fadeBack is set, Draw darkens the screens behind the popup before
 * drawing its own objects.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;




namespace Grand_Class_Melee
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : MenuScreen
    {
        #region Fields


        private bool confirmText;
        private bool fadeBack;
        private string message;
        string acceptText;
        string cancelText;
        string m_jobName;
        Color m_color;
        private MenuObject_ability ability;
        #endregion



        #region Events

        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancel;

        #endregion



        #region Initialization

        /// <summary>
        /// Constructor with custom texts for the accept and cancel buttons.
        /// </summary>
        public MessageBoxScreen(string message, bool fadeBack, bool confirmText, string acceptText, string cancelText)
            : base("Message Box", false)
        {
            this.acceptText = acceptText;
            this.cancelText = cancelText;
            IsPopup = true;

            // Pads the text with a blank line above and below, so "Quit?" becomes "\n Quit? \n".
            message = "\n " + message + " \n";

            if (confirmText)
            {
                // One more trailing line is added only when the two buttons will be shown.
                message += "\n";
            }

            this.message = message;
            this.fadeBack = fadeBack;
            this.confirmText = confirmText;


            // Cancel always has at least this handler, so HandleInput can invoke it directly
            // without a null check.
            Cancel += new EventHandler<EventArgs>(OnCancel);


            TransitionOnTime = TimeSpan.FromSeconds(.2);
            TransitionOffTime = TimeSpan.FromSeconds(.2);
            m_jobName = "";
            m_color = default(Color);
        }


        /// <summary>
        /// The job name and color are used only by LoadContent, to look up and tint an optional
        /// character preview.
        /// </summary>
        public MessageBoxScreen(string message, bool fadeBack, bool confirmText = true, string jobID="", Color color=default(Color))
            : this(message, fadeBack, confirmText, "Accept", "Cancel")
        {
            m_jobName = jobID;
            m_color = color;
        }


        /// <summary>
        /// Creates the message, the optional buttons and the optional
        /// character preview with its ability.
        /// </summary>
        public override void LoadContent()
        {
            // Every object is placed relative to the window centre, so the popup follows the
            // window size.
            Vector2 center = new Vector2(Window.Width / 2, Window.Height / 2);

            // The message itself is the first menu object, at index 0.
            menuObjects.Add(new MenuObject_button(ButtonStyle.Popup, center, Fonts.scale_OptionsMenu, new string[] { message }));


            // Create our menu entries.
            if (confirmText) {
                MenuObject_button acceptButton = new MenuObject_button(ButtonStyle.Pinkbrick, center + new Vector2(-80, 24), Fonts.scale_MainMenuText, new Vector2(128, 48), new string[] { acceptText });
                // This adds the handlers Accepted holds right now, so callers must subscribe to
                // Accepted and Cancel before LoadContent runs.
                acceptButton.Confirm += Accepted;
                menuObjects.Add(acceptButton);
                MenuObject_button cancelButton = new MenuObject_button(ButtonStyle.Pinkbrick, center + new Vector2(80, 24), Fonts.scale_MainMenuText, new Vector2(128, 48), new string[] { cancelText });
                cancelButton.Confirm += Cancel;
                menuObjects.Add(cancelButton);
                // Cancel starts selected, so pressing Ok straight away declines.
                SelectedObject = cancelButton;
            }

            Job job;
            // The preview is added only when the lookup succeeds; otherwise ability stays null,
            // which HandleInput checks before forwarding Up and Down.
            if (JobManager.GetJob(m_jobName, out job))
            {

                MenuObject_job character = new MenuObject_job(job, new Point(128, 128), new Vector2(Window.Width / 2, Window.Height / 2 - 10), new Animation[] { new Animation("Idle", new Point(0, 8)), new Animation("Select", new Point(1, 8), new Point(1, 8), false), });
                character.MenuColor = m_color;

                menuObjects.Add(character);
                menuObjects.Add(ability = new MenuObject_ability(job.Ability, new Vector2(Window.Width / 2, Window.Height / 2 - 10)));
                                         
            }
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput()
        {


            if (InputManager.IsActionTriggered(InputAction.Up) && ability != null)
            {
                ability.OnUp();
            }else if (InputManager.IsActionTriggered(InputAction.Down) && ability != null) {
                ability.OnDown();
            }
            if (InputManager.IsActionTriggered(InputAction.Cancel) || InputManager.IsActionTriggered(InputAction.ExitGame))
                Cancel(this, new EventArgs());
            if (confirmText)
            {
                // The indices follow the order of LoadContent: 0 is the message, 1 Accept and 2
                // Cancel, so Left picks Accept and Right picks Cancel.
                if (InputManager.IsActionTriggered(InputAction.Ok))
                {
                    SelectedObject.OnConfirm();

                }else if(InputManager.IsActionTriggered(InputAction.Left))
                    SelectedIndex = 1;
                else if (InputManager.IsActionTriggered(InputAction.Right))
                    SelectedIndex = 2;
            }
            else
            {
                // With no buttons, Ok dismisses the box the same way Cancel does.
                if (InputManager.IsActionTriggered(InputAction.Ok))
                    Cancel(this, new EventArgs()); 
            }
        }

        #endregion



        #region Draw

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {

            if (fadeBack)
            {
                // Half of TransitionAlpha is used, so the screens behind stay partly visible and
                // fade in and out with this popup.
                ScreenManager.FadeBackBufferToBlack(TransitionAlpha / 2, spriteBatch);
            }

            base.Draw(gameTime, spriteBatch);

        }

        #endregion
    }
}
