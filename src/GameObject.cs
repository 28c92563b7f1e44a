/*
 * Defines the base object the game loads and updates, plus a Movable interface for things with a
 * position and velocity. GameObject carries a name, enabled and deletion flags that raise events
 * when set, a Loaded flag set by LoadContent, and a link to its GameScreen used to add further
 * objects.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    interface Movable
    {
         Vector2 Position { get; set; }
         Vector2 Velocity { get; set; }
    }

    public class GameObject
    {
        public string Name { get; set; }

        private bool enabled;
        public bool Enabled
        {
            get { return enabled; }
            // Fires EnabledChanged on each set, even for the same value; the constructor's set
            // runs before any handler can subscribe.
            set
            {
                enabled = value;
                if (EnabledChanged != null)
                    EnabledChanged(this, EventArgs.Empty);
            }
        }

        private bool toBeDeleted;
        public bool ToBeDeleted
        {
            get { return toBeDeleted; }
            // UponDeletion fires each time the flag is set to true and never when it is cleared.
            set
            {
                toBeDeleted = value;
                if (toBeDeleted)
                {
                    if (UponDeletion != null)
                        UponDeletion(this, EventArgs.Empty);
                }
            }
        }

        private bool loaded;
        public bool Loaded
        {
            get { return loaded; }
        }

        private GameScreen gameScreen;
        public GameScreen GameScreen
        {
            get { return gameScreen; }
            protected set { gameScreen = value; }
        }

        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UponDeletion;

        public GameObject(string name)
        {
            Name = name;
            Enabled = true;
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Overrides must call this base method, or Loaded stays false.
        /// </summary>
        public virtual void LoadContent(ContentManager content)
        {
            loaded = true;
        }

        public virtual void Update(int elapsedTime)
        {
        }

        /// <summary>
        /// Requires GameScreen to have been assigned by a subclass; the new object is handed to
        /// that screen.
        /// </summary>
        public void AddObject(GameObject gameObject)
        {
            GameScreen.AddObject(gameObject);
        }
    }

}
