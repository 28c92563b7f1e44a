/*
 * A drawable object with a Selected flag. Its setter raises UponSelection when set true and
 * UponDeselection when set false, on every assignment, even if the value does not change.
 */
using System;

using Microsoft.Xna.Framework;

namespace Grand_Class_Melee
{
    class SelectableObject : DrawableObject, Selectable
    {
        private bool selected;
        public bool Selected { get { return selected; } set { selected = value; if (value && UponSelection != null) UponSelection(this, EventArgs.Empty); else if (!value && UponDeselection != null) UponDeselection(this, EventArgs.Empty); } }
        public event EventHandler<EventArgs> UponSelection, UponDeselection;

        public SelectableObject(string name)
            : base(name)
        {
        }
    }
}
