/*
 * Gives a menu object four lists of neighbours and moves selection between them on directional
 * input. AddAdjacentObject fills the lists, optionally linking back as well. TriggerEvent raises
 * UponInputAction, which the object handles itself by deselecting itself and selecting every
 * neighbour in the slot for that direction.
 */
using System;
using System.Collections.Generic;

namespace Grand_Class_Melee
{
    class NewMenuObject : ConfirmableObject
    {
        public event EventHandler<InputActionEventArgs> UponInputAction;
        /// <summary>
        /// One list per direction slot, indexed by the Direction value; a slot may hold several
        /// objects, and all of them are selected together.
        /// </summary>
        private List<NewMenuObject>[] adjacentObjects = new List<NewMenuObject>[4];

        public NewMenuObject(string name)
            : base(name)
        {
            // The object subscribes its own handler, so TriggerEvent reaches it unless it is
            // removed, and outside subscribers run alongside it.
            UponInputAction += new EventHandler<InputActionEventArgs>(NewMenuObject_UponInputAction);

            for (int i = 0; i < 4; ++i)
            {
                adjacentObjects[i] = new List<NewMenuObject>();
            }
        }

        void NewMenuObject_UponInputAction(object sender, InputActionEventArgs e)
        {
            switch (e.InputAction)
            {
                case InputAction.Up:
                    {
                        // Up reads slot 3, Down slot 1, Right slot 2 and Left slot 0. With an
                        // empty slot the selection stays where it is.
                        if (adjacentObjects[3].Count > 0)
                        {
                            Selected = false;
                            foreach (NewMenuObject obj in adjacentObjects[3])
                            {
                                obj.Selected = true;
                            }
                        }
                    } break;
                case InputAction.Down:
                    {
                        if (adjacentObjects[1].Count > 0)
                        {
                            Selected = false;
                            foreach (NewMenuObject obj in adjacentObjects[1])
                            {
                                obj.Selected = true;
                            }
                        }
                    } break;
                case InputAction.Right:
                    {
                        if (adjacentObjects[2].Count > 0)
                        {
                            Selected = false;
                            foreach (NewMenuObject obj in adjacentObjects[2])
                            {
                                obj.Selected = true;
                            }
                        }
                    } break;
                case InputAction.Left:
                    {
                        if (adjacentObjects[0].Count > 0)
                        {
                            Selected = false;
                            foreach (NewMenuObject obj in adjacentObjects[0])
                            {
                                obj.Selected = true;
                            }
                        }
                    } break;
            }
        }

        public void AddAdjacentObject(NewMenuObject newMenuObject, Direction direction, bool reflective)
        {
            // Duplicates are not checked; adding the same object twice stores it twice.
            adjacentObjects[(int)direction].Add(newMenuObject);
            if (reflective)
            {
                // The opposite slot is (direction + 2) % 4, so slots 0 and 2 pair up, as do slots
                // 1 and 3, matching Left/Right and Down/Up in the handler. Example: linking B at
                // slot 1 puts this object in B's slot 3. Passing false stops the back-link from
                // recursing.
                newMenuObject.AddAdjacentObject(this, (Direction)(((int)direction+2)%4), false);
            }
        }

        public void TriggerEvent(InputAction inputAction)
        {
            if (UponInputAction != null)
            {
                UponInputAction(this, new InputActionEventArgs(inputAction));
            }
        }
    }
}
