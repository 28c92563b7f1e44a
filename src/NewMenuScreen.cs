/*
 * A menu screen that shows an optional centred title and routes input to whichever menu objects
 * are selected. HandleInput tests sixteen action values and passes each triggered one to every
 * selected NewMenuObject through TriggerEvent. The selected set is found by filtering the screen's
 * objects by type and then by their Selected flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Grand_Class_Melee
{
    internal class NewMenuScreen : GameScreen
    {
        private TextObject ScreenName;

        public NewMenuScreen(string screenName, bool displayName)
            : base()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5f);
            TransitionOffTime = TimeSpan.FromSeconds(0.2f);

            // The title is added even when hidden, so displayName only controls its visibility.
            AddObject(ScreenName = new TextObject(screenName,
                new Vector2(Window.Width / 2, 110), Justified.center, Fonts.scale_ScreenName));
            ScreenName.Visible = displayName;
        }

        public override void HandleInput()
        {
            // get menu objects being selected
            List<NewMenuObject> menuObjects = SelectedObjects;

            // check all inputs
            for (int i = 0; i < 16; i++)
            {
                // Actions are the integers 0 to 15 cast to InputAction; several can fire in one
                // frame, each going to the same snapshot of selected objects taken above, so a
                // selection change shows up only on the next call.
                InputAction action = (InputAction)i;
                // check if any are actually being pressed
                if (InputManager.IsActionTriggered(action))
                {
                    // if they are, send each menu object it's selected
                    // and tell the input event who is being updated
                    foreach (NewMenuObject menuObject in menuObjects)
                    {
                        menuObject.TriggerEvent(action);
                    }
                }
            }

            base.HandleInput();
        }

        // Find menu objects
        private List<NewMenuObject> MenuObjects
        {
            get
            {
                // Builds a new list on each read, in GameObjects order.
                List<NewMenuObject> newMenuObjects = new List<NewMenuObject>();

                foreach (GameObject gameObject in GameObjects)
                {
                    if (gameObject is NewMenuObject)
                        newMenuObjects.Add((NewMenuObject)gameObject);
                }

                return newMenuObjects;
            }
        }

        private List<NewMenuObject> SelectedObjects
        {
            get
            {
                // Also rebuilds on every read, walking all screen objects; read it once per frame
                // as HandleInput does.
                List<NewMenuObject> newObjects = new List<NewMenuObject>();
                List<NewMenuObject> objects = MenuObjects;
                foreach (NewMenuObject _object in objects)
                {
                    if (_object.Selected)
                    {
                        newObjects.Add(_object);
                    }
                }
                return newObjects;
            }
        }
    }
}
