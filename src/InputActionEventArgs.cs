/*
 * Carries one InputAction as event data, so a handler can tell which input raised the event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Grand_Class_Melee
{
    class InputActionEventArgs : EventArgs
    {
        public InputAction InputAction { get; protected set; }

        public InputActionEventArgs(InputAction inputAction)
        {
            InputAction = inputAction;
        }
    }
}
