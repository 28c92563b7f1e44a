using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The method and property set necessary to register a "selection."
    /// </summary>
    public interface Selectable
    {
        /// <summary>
        /// The true condition that returns the object is selected.
        /// </summary>
        bool Selected { get; }

        /// <summary>
        /// A function to call when an Object is selected.
        /// </summary>
        event EventHandler<EventArgs> UponSelection;

        /// <summary>
        /// A function to call when an Object is deselected.
        /// </summary>
        event EventHandler<EventArgs> UponDeselection;
    }
}
