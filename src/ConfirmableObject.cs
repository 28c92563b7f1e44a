using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace Grand_Class_Melee
{
    /// <summary>
    /// An object that can be confirmed to do an action when selected, such as a button.
    /// </summary>
    class ConfirmableObject : SelectableObject
    {
        /// <summary>
        /// The event that is fired when this ConfirmableObject is confirmed.
        /// </summary>
        public event EventHandler<EventArgs> UponConfirm;


        /// <summary>
        /// Creates a new ConfirmableObject.
        /// </summary>
        /// <param name="name">The name of this object.</param>
        public ConfirmableObject(string name) : base(name) { }


        /// <summary>
        /// Confirms this ConfirmableObject so that its event is fired.
        /// </summary>
        public void Confirm()
        {
            // No handler attached means confirming simply does nothing.
            if (UponConfirm != null)
                UponConfirm(this, EventArgs.Empty);
        }
    }
}
