/*
 * Base for selectable menu entries: it stores a position, size and menu colour and exposes
 * Confirm, Select, Deselect, UponLeft and UponRight events. Screens drive it by calling the
 * matching On methods, which subclasses override to add animation before the event is raised.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Grand_Class_Melee
{
    // A class used for menu objects
    public class MenuObject : DrawableObject
    {
        /// <summary>
        /// Shared by all menu objects; each read of MenuObjectCounter increments it, so the first
        /// object is named MenuObject1 and the next MenuObject2.
        /// </summary>
        static int counter = 0;
        static int MenuObjectCounter { get { return counter = counter + 1; } }

        public virtual Vector2 Size { get; protected set; }
        public virtual byte TransitionAlpha { get; set; }
        public virtual Rectangle Zoom { get; set; }

        private Vector2 position;
        /// <summary>
        /// Virtual so subclasses can mirror the value into a sprite; the constructor calls this
        /// setter, so overrides run before the subclass's own constructor body.
        /// </summary>
        public virtual Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        private Color color;
        public virtual Color MenuColor
        {
            get { return color; }
            set { color = value; }
        }

        public MenuObject(Vector2 position)
            : base("MenuObject" + MenuObjectCounter)
        {
            Enabled = true;
            Visible = true;
            Position = position;
            MenuColor = Color.White;
        }

        public event EventHandler<EventArgs> Confirm;
        public event EventHandler<EventArgs> Select;
        public event EventHandler<EventArgs> Deselect;
        public event EventHandler<EventArgs> UponRight;
        public event EventHandler<EventArgs> UponLeft;

        /// <summary>
        /// Each On method raises its event only when a handler is attached.
        /// </summary>
        protected internal virtual void OnConfirm()
        {
            if (Confirm != null)
                Confirm(this, EventArgs.Empty);
        }

        protected internal virtual void OnSelect()
        {
            if (Select != null)
                Select(this, EventArgs.Empty);
        }

        protected internal virtual void OnDeselect()
        {
            if (Deselect != null)
                Deselect(this, EventArgs.Empty);
        }

        protected internal virtual void OnRight()
        {
            if (UponRight != null)
                UponRight(this, EventArgs.Empty);
        }

        protected internal virtual void OnLeft()
        {
            if (UponLeft != null)
                UponLeft(this, EventArgs.Empty);
        }
    }
}
