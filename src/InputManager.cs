/*
 * Static front end over every controller slot. Initialize builds a shared Nuclex manager and one
 * Input per ControllerType value. Update polls the manager and then each slot, and the query
 * methods return true when any slot reports the input. Initialize must run before Update or any
 * query, since the arrays hold nulls until then.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Nuclex.Input;

namespace Grand_Class_Melee {
    public static class InputManager {

        public static Nuclex.Input.InputManager Input;

        /// <summary>
        /// Indexed by ControllerType value. Reset binds slot i to GamePads[i - 1], which leaves
        /// slot 0 without a pad, and GetMousePosition reads slot 0.
        /// </summary>
        public static Input[] Inputs = new Input[(int)ControllerType.Count];
        /// <summary>
        /// A true entry makes HasJoinedGame skip that slot; Initialize clears every entry.
        /// </summary>
        public static bool[] ControllerHasBeenMapped = new bool[(int)ControllerType.Count];

        public static void Initialize() {
            Input = new Nuclex.Input.InputManager();
            for(int i = 0; i < Inputs.Length; i++) {
                Inputs[i] = new Input();
                Inputs[i].Initialize((ControllerType)i);
                ControllerHasBeenMapped[i] = false;
            }
        }

        /// <summary>
        /// Rebuilds the Nuclex manager and rebinds pads only to slots from 1 up, so GamePads needs
        /// at least Inputs.Length - 1 entries.
        /// </summary>
        public static void Reset() {
            Input.Dispose();
            Input = new Nuclex.Input.InputManager();
            for (int i = 1; i < Inputs.Length; i++) {
                Inputs[i].gamepad = Input.GamePads[i - 1];
            }
        }

        public static void Update(GameTime gameTime) {
            try {
                Input.Update();
            }
            catch {
                // A failed poll rebuilds the manager instead of throwing, and the per-slot updates
                // below still run this frame.
                Reset();
            }
            foreach(Input inputControl in Inputs) {
                inputControl.Update(gameTime);
            }
            if(IsKeyTriggered(Keys.F3)) {
                foreach(var controller in Input.GamePads) {
                    Console.WriteLine(String.Format("{0} is {1}", controller.Name, controller.IsAttached));
                }
            }
        }

        public static void DropInputs() {
            foreach(Input inputControl in Inputs) {
                inputControl.DropInputs();
            }
        }

        #region Is Functions

        /// <summary>
        /// Every slot is checked without stopping early, and any true answer makes the result true.
        /// </summary>
        public static bool IsActionPressed(InputAction action) {
            bool result = false;
            for(int i = 0; i < Inputs.Length; i++) {
                if(Inputs[i].IsActionPressed(action)) {
                    result = true;
                }
            }
            return result;
        }

        public static bool IsActionTriggered(InputAction action) {
            bool result = false;
            for(int i = 0; i < Inputs.Length; i++) {
                if(Inputs[i].IsActionTriggered(action)) {
                    result = true;
                }
            }
            return result;
        }

        public static bool IsKeyPressed(Keys key) {
            bool result = false;
            for(int i = 0; i < Inputs.Length; i++) {
                if(Inputs[i].IsKeyPressed(key)) {
                    result = true;
                }
            }
            return result;
        }
        public static bool IsKeyTriggered(Keys key) {
            bool result = false;
            for(int i = 0; i < Inputs.Length; i++) {
                if(Inputs[i].IsKeyTriggered(key)) {
                    result = true;
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Returns the first unmapped slot, in ControllerType order, that triggered Ok. It does not
        /// mark the slot itself, so unless the caller sets ControllerHasBeenMapped, the same slot
        /// can join again.
        /// </summary>
        public static bool HasJoinedGame(out Input inputTriggered) {
            for (int i = 0; i < Inputs.Length; i++) {
                if(Inputs[i].IsActionTriggered(InputAction.Ok) && !ControllerHasBeenMapped[i]) {
                    inputTriggered = Inputs[i];
                    return true;
                }
            }
            inputTriggered = null;
            return false;
        }

        public static Vector2 GetMousePosition() {
            return Inputs[0].GetMousePosition();
        }
    }
}
