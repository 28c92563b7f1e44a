/*
 * Turns keyboard, game pad and mouse state into game actions for one controller, keeping a current
 * and a previous snapshot of each device so callers can ask whether an input is held or was newly
 * pressed this frame. Initialize sets the controller type and fills a per-action table of default
 * keys or buttons. Update must then run once per frame to shift the snapshots, and the query
 * methods read only those stored snapshots. Pads come from the shared InputManager.Input and are
 * fetched again by slot after a disconnect. Movement and look helpers reduce actions to a vector
 * or a Direction.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Nuclex.Input;
using Nuclex.Input.Devices;

namespace Grand_Class_Melee
{
    public class Input
    {
        #region Constructor

        // Store the game pads
        public IGamePad gamepad;
        /// <summary>
        /// Chooses which device the queries read: Keyboard reads only key lists and keyboard
        /// snapshots, None makes every action query false, and any other value reads pad buttons
        /// and pad snapshots.
        /// </summary>
        public ControllerType ControllerType;
        /// <summary>
        /// Starts true, so the first pad Update asks the current gamepad field whether it is
        /// attached. Once false, Update fetches the pad again by slot each frame until it reports
        /// attached.
        /// </summary>
        bool attached = true;

        /// <summary>
        /// One entry per InputAction, indexed by the enum's integer value. It stays null until
        /// ClearActionMaps runs, so action queries need Initialize or ResetActionMaps first.
        /// </summary>
        private ActionMap[] actionMaps;

        /// <summary>
        /// Update overwrites the previous snapshot with the current one before reading a new
        /// current one, so "triggered" means down in current and up in previous.
        /// </summary>
        private GamePadState CurrentGamePadState;
        private GamePadState PreviousGamePadState;
        private KeyboardState CurrentKeyboardState;
        private KeyboardState PreviousKeyboardState;
        private MouseState CurrentMouseState;
        private MouseState LastMouseState;

        public Input()
        {
        }

        #endregion

        #region Action Map Class

        /// <summary>
        /// Bindings for one action, with a button list and a key list. The action counts as pressed
        /// when any entry in the list for the active controller type matches.
        /// </summary>
        public class ActionMap
        {
            public List<Microsoft.Xna.Framework.Input.Buttons> gamePadButtons = new List<Buttons>();
            public List<Keys> keyboardKeys = new List<Keys>();
        }

        #endregion

        #region Action Input States

        /// <summary>
        /// Inserts a space before every uppercase letter after the first. LookUp becomes "Look Up".
        /// Left_DR becomes "Left_ D R": the space goes in at index 5, i steps past the moved 'D',
        /// and then 'R' gets its own space. Values below 0 or at or above Count throw.
        /// </summary>
        public static string GetActionName(InputAction action)
        {
            if ((int)action < 0 || (int)action >= (int)InputAction.Count)
                throw new ArgumentException("action");

            String name = action.ToString();
            for (int i = 1; i < name.Length; i++)
            {
                if (Char.IsUpper(name[i]))
                {
                    name = name.Insert(i, " ");
                    // Skips the letter that the insert just moved one place right. Without this
                    // the same capital would be seen again and get spaces forever.
                    i++;
                }
            }

            return name;
        }

        public ActionMap[] ActionMaps
        {
            get { return actionMaps; }
        }

        public bool IsActionPressed(InputAction action)
        {
            // The enum value is used as the array index, so an action outside the array throws
            // IndexOutOfRangeException rather than returning false.
            return IsActionMapPressed(actionMaps[(int)action]);
        }

        public bool IsActionTriggered(InputAction action)
        {
            return IsActionMapTriggered(actionMaps[(int)action]);
        }

        /// <summary>
        /// Returns true on the first binding that matches. An empty list, or ControllerType None,
        /// gives false.
        /// </summary>
        private bool IsActionMapPressed(ActionMap actionMap)
        {
            if (ControllerType == ControllerType.Keyboard)
            {
                for (int i = 0; i < actionMap.keyboardKeys.Count; i++)
                {
                    if ((CurrentKeyboardState.IsKeyDown(actionMap.keyboardKeys[i])))
                    {
                        return true;
                    }
                }
            }
            else if (ControllerType != ControllerType.None)
            {
                for (int i = 0; i < actionMap.gamePadButtons.Count; i++)
                {
                    // Left-stick directions are checked against the stick axis with a 0.35
                    // threshold. Every other button, right-stick directions included, goes to
                    // GamePadState.IsButtonDown.
                    switch (actionMap.gamePadButtons[i])
                    {
                        // Do thumbstick case
                        case Buttons.LeftThumbstickDown:
                            if (CurrentGamePadState.ThumbSticks.Left.Y < -0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickUp:
                            if (CurrentGamePadState.ThumbSticks.Left.Y > 0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickRight:
                            if (CurrentGamePadState.ThumbSticks.Left.X > 0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickLeft:
                            if (CurrentGamePadState.ThumbSticks.Left.X < -0.35f)
                            {
                                return true;
                            }
                            break;
                        // Do button case
                        default:
                            if (CurrentGamePadState.IsButtonDown(actionMap.gamePadButtons[i]))
                            {
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Edge detection that mirrors IsActionMapPressed. A stick direction fires only on the
        /// frame its axis crosses past 0.35: previous X 0.30 and current X 0.40 fires Right, while
        /// 0.40 in both frames does not.
        /// </summary>
        private bool IsActionMapTriggered(ActionMap actionMap)
        {
            if (this.ControllerType == ControllerType.Keyboard)
            {
                for (int i = 0; i < actionMap.keyboardKeys.Count; i++)
                {
                    if (CurrentKeyboardState.IsKeyDown(actionMap.keyboardKeys[i]) &&
                        PreviousKeyboardState.IsKeyUp(actionMap.keyboardKeys[i]))
                    {
                        return true;
                    }
                }
            }
            else if (ControllerType != ControllerType.None)
            {
                for (int i = 0; i < actionMap.gamePadButtons.Count; i++)
                {
                    switch (actionMap.gamePadButtons[i])
                    {
                        // Do thum stick case
                        case Buttons.LeftThumbstickDown:
                            if (CurrentGamePadState.ThumbSticks.Left.Y < -0.35f &&
                                PreviousGamePadState.ThumbSticks.Left.Y >= -0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickUp:
                            if (CurrentGamePadState.ThumbSticks.Left.Y > 0.35f &&
                                PreviousGamePadState.ThumbSticks.Left.Y <= 0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickRight:
                            if (CurrentGamePadState.ThumbSticks.Left.X > 0.35f &&
                                PreviousGamePadState.ThumbSticks.Left.X <= 0.35f)
                            {
                                return true;
                            }
                            break;
                        case Buttons.LeftThumbstickLeft:
                            if (CurrentGamePadState.ThumbSticks.Left.X < -0.35f &&
                                PreviousGamePadState.ThumbSticks.Left.X >= -0.35f)
                            {
                                return true;
                            }
                            break;
                        // Do button case
                        default:
                            if (CurrentGamePadState.IsButtonDown(actionMap.gamePadButtons[i]) &&
                                PreviousGamePadState.IsButtonUp(actionMap.gamePadButtons[i]))
                            {
                                return true;
                            }
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses a 0.3 threshold for left-stick directions, unlike the 0.35 in the action checks. At
        /// Left.Y = -0.32, this returns true for LeftThumbstickDown, but an action bound to that
        /// button is not pressed. Below the threshold it still falls through to IsButtonDown.
        /// </summary>
        public bool IsButtonPressed(Buttons button)
        {
            GamePadState gamePad = CurrentGamePadState;

            switch (button)
            {
                case Buttons.LeftThumbstickDown:
                    if (gamePad.ThumbSticks.Left.Y < -0.3)
                    { return true; }
                    break;

                case Buttons.LeftThumbstickUp:
                    if (gamePad.ThumbSticks.Left.Y > 0.3)
                    { return true; }
                    break;

                case Buttons.LeftThumbstickLeft:
                    if (gamePad.ThumbSticks.Left.X < -0.3)
                    { return true; }
                    break;

                case Buttons.LeftThumbstickRight:
                    if (gamePad.ThumbSticks.Left.X > 0.3)
                    { return true; }
                    break;
            }

            if (gamePad.IsButtonDown(button))
            { return true; }

            return false;
        }

        /// <summary>
        /// Scans every Buttons value in the order Enum.GetValues gives and returns the first one
        /// newly pressed this frame, or null when none is. Only one button is reported even if
        /// several went down together.
        /// </summary>
        public Buttons? IsNewButtonTrigger()
        {
            foreach (Buttons button in Enum.GetValues(typeof(Buttons)))
            {
                if (CurrentGamePadState.IsButtonDown(button) && PreviousGamePadState.IsButtonUp(button))
                {
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first newly pressed key in enum order. When nothing is new it returns
        /// default(Keys), so callers compare against that value.
        /// </summary>
        public Keys IsNewKeyTrigger()
        {
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                if (CurrentKeyboardState.IsKeyDown(key) && PreviousKeyboardState.IsKeyUp(key))
                {
                    return key;
                }
            }
            return default(Keys);
        }

        public bool IsKeyTriggered(Keys key)
        {
            return CurrentKeyboardState.IsKeyDown(key) && PreviousKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// Builds a space-separated list of held keys with a trailing space. It is an empty string
        /// when no key is down.
        /// </summary>
        public string PressedKeys()
        {
            string list = "";
            foreach (Keys key in Enum.GetValues(typeof(Keys)))
            {
                if (IsKeyPressed(key))
                { list += key + " "; }
            }
            return list;
        }

        public bool IsKeyPressed(Keys key)
        {
            return CurrentKeyboardState.IsKeyDown(key);
        }

        /// <summary>
        /// Accepts the top-row digit or the numpad digit. The checks run 0 to 9 without stopping,
        /// so if 2 and 7 are both new this frame, number ends as 7. When none is new, number is -1
        /// and the result is false.
        /// </summary>
        public bool IsNumberTrigger(out int number)
        {
            number = -1;
            if (IsKeyTriggered(Keys.NumPad0) || (IsKeyTriggered(Keys.D0)))
            { number = 0; }
            if (IsKeyTriggered(Keys.NumPad1) || (IsKeyTriggered(Keys.D1)))
            { number = 1; }
            if (IsKeyTriggered(Keys.NumPad2) || (IsKeyTriggered(Keys.D2)))
            { number = 2; }
            if (IsKeyTriggered(Keys.NumPad3) || (IsKeyTriggered(Keys.D3)))
            { number = 3; }
            if (IsKeyTriggered(Keys.NumPad4) || (IsKeyTriggered(Keys.D4)))
            { number = 4; }
            if (IsKeyTriggered(Keys.NumPad5) || (IsKeyTriggered(Keys.D5)))
            { number = 5; }
            if (IsKeyTriggered(Keys.NumPad6) || (IsKeyTriggered(Keys.D6)))
            { number = 6; }
            if (IsKeyTriggered(Keys.NumPad7) || (IsKeyTriggered(Keys.D7)))
            { number = 7; }
            if (IsKeyTriggered(Keys.NumPad8) || (IsKeyTriggered(Keys.D8)))
            { number = 8; }
            if (IsKeyTriggered(Keys.NumPad9) || (IsKeyTriggered(Keys.D9)))
            { number = 9; }
            if (number >= 0)
            { return true; }
            return false;
        }

        /// <summary>
        /// Reads the live mouse state at call time, not the stored per-frame snapshots.
        /// </summary>
        public Vector2 GetMousePosition()
        {
            MouseState mouseState = Mouse.GetState();
            return new Vector2(mouseState.X, mouseState.Y);
        }
        /// <summary>
        /// Wheel directions are treated as pseudo-buttons so that the trigger and press methods can
        /// take them like real buttons.
        /// </summary>
        public enum MouseButton
        {
            LeftButton, MiddleButton, RightButton, WheelUp, WheelDown
        }

        /// <summary>
        /// Real buttons fire on a Released-to-Pressed change. The wheel entries return true
        /// whenever the scroll value moved in that direction between the two snapshots. Any other
        /// value falls into the default case and reads the left button.
        /// </summary>
        public bool IsMouseTrigger(MouseButton mouse)
        {
            ButtonState last, current;
            switch (mouse)
            {
                case MouseButton.MiddleButton:
                    current = CurrentMouseState.MiddleButton;
                    last = LastMouseState.MiddleButton;
                    break;
                case MouseButton.RightButton:
                    current = CurrentMouseState.RightButton;
                    last = LastMouseState.RightButton;
                    break;
                case MouseButton.WheelDown:
                    if (CurrentMouseState.ScrollWheelValue < LastMouseState.ScrollWheelValue)
                    { return true; }
                    return false;
                case MouseButton.WheelUp:
                    if (CurrentMouseState.ScrollWheelValue > LastMouseState.ScrollWheelValue)
                    { return true; }
                    return false;
                default:
                    current = CurrentMouseState.LeftButton;
                    last = LastMouseState.LeftButton;
                    break;
            }
            return current == ButtonState.Pressed && last == ButtonState.Released;
        }

        /// <summary>
        /// For the wheel this gives the same between-snapshot comparison as IsMouseTrigger, because
        /// a wheel has no held state.
        /// </summary>
        public bool IsMousePressed(MouseButton mouse)
        {
            ButtonState current;
            switch (mouse)
            {
                case MouseButton.MiddleButton:
                    current = CurrentMouseState.MiddleButton;
                    break;
                case MouseButton.RightButton:
                    current = CurrentMouseState.RightButton;
                    break;
                case MouseButton.WheelDown:
                    if (CurrentMouseState.ScrollWheelValue < LastMouseState.ScrollWheelValue)
                    { return true; }
                    return false;
                case MouseButton.WheelUp:
                    if (CurrentMouseState.ScrollWheelValue > LastMouseState.ScrollWheelValue)
                    { return true; }
                    return false;
                default:
                    current = CurrentMouseState.LeftButton;
                    break;
            }
            return current == ButtonState.Pressed;
        }

        #endregion

        #region Setter


        /// <summary>
        /// The type must be set before the reset, since ResetActionMaps picks the default bindings
        /// and the pad slot from it.
        /// </summary>
        public void Initialize(ControllerType controllerType)
        {
            ControllerType = controllerType;
            ResetActionMaps();
        }

        /// <summary>
        /// Replaces the whole table, so bindings added by other code are lost. Entries for any
        /// InputAction below Count that are not listed here stay null.
        /// </summary>
        public void ClearActionMaps()
        {
            actionMaps = new ActionMap[(int)InputAction.Count];
            actionMaps[(int)InputAction.Ok] = new ActionMap();
            actionMaps[(int)InputAction.ExitGame] = new ActionMap();
            actionMaps[(int)InputAction.Menu] = new ActionMap();
            actionMaps[(int)InputAction.Slash] = new ActionMap();
            actionMaps[(int)InputAction.Thrust] = new ActionMap();
            actionMaps[(int)InputAction.Primary] = new ActionMap();
            actionMaps[(int)InputAction.Secondary] = new ActionMap();
            actionMaps[(int)InputAction.Cancel] = new ActionMap();
            actionMaps[(int)InputAction.Up] = new ActionMap();
            actionMaps[(int)InputAction.Down] = new ActionMap();
            actionMaps[(int)InputAction.Left] = new ActionMap();
            actionMaps[(int)InputAction.Right] = new ActionMap();
            actionMaps[(int)InputAction.LookUp] = new ActionMap();
            actionMaps[(int)InputAction.LookDown] = new ActionMap();
            actionMaps[(int)InputAction.LookLeft] = new ActionMap();
            actionMaps[(int)InputAction.LookRight] = new ActionMap();
            actionMaps[(int)InputAction.Left_DR] = new ActionMap();
            actionMaps[(int)InputAction.Right_DR] = new ActionMap();

            // Escape is bound to Cancel for every controller type, because this runs before any
            // default set.
            actionMaps[(int)InputAction.Cancel].keyboardKeys.Add(Keys.Escape);
        }

        /// <summary>
        /// For Keyboard or any type with no case here, the gamepad field keeps whatever it held
        /// before. Types with no case get only the Escape-to-Cancel binding.
        /// </summary>
        public void ResetActionMaps()
        {
            ClearActionMaps();

            // Each pad slot is taken from the shared input manager. Slots 5 to 8 get the extended
            // defaults, which lack the Back button binding to Cancel.
            switch (ControllerType)
            {
                case ControllerType.Keyboard:
                    SetDefaultKeyboard();
                    break;
                case ControllerType.GamePad1:
                    SetDefaultGamepad();
                    gamepad = InputManager.Input.GamePads[0];
                    break;
                case ControllerType.GamePad2:
                    SetDefaultGamepad();
                    gamepad = InputManager.Input.GamePads[1];
                    break;
                case ControllerType.GamePad3:
                    SetDefaultGamepad();
                    gamepad = InputManager.Input.GamePads[2];
                    break;
                case ControllerType.GamePad4:
                    SetDefaultGamepad();
                    gamepad = InputManager.Input.GamePads[3];
                    break;
                case ControllerType.GamePad5:
                    SetDefaultExtendedGamepad();
                    gamepad = InputManager.Input.GamePads[4];
                    break;
                case ControllerType.GamePad6:
                    SetDefaultExtendedGamepad();
                    gamepad = InputManager.Input.GamePads[5];
                    break;
                case ControllerType.GamePad7:
                    SetDefaultExtendedGamepad();
                    gamepad = InputManager.Input.GamePads[6];
                    break;
                case ControllerType.GamePad8:
                    SetDefaultExtendedGamepad();
                    gamepad = InputManager.Input.GamePads[7];
                    break;

            }
        }

        /// <summary>
        /// Keyboard defaults. Enter is bound to both Menu and Ok.
        /// </summary>
        private void SetDefaultKeyboard()
        {
            actionMaps[(int)InputAction.Menu].keyboardKeys.Add(Keys.Enter);

            // Some keys serve several actions. For example, X is both Ok and Slash, and Z is both
            // Thrust and ExitGame, so one press can satisfy two actions in the same frame.
            actionMaps[(int)InputAction.Ok].keyboardKeys.Add(Keys.X);
            actionMaps[(int)InputAction.Ok].keyboardKeys.Add(Keys.Enter);
            actionMaps[(int)InputAction.Ok].keyboardKeys.Add(Keys.Space);

            actionMaps[(int)InputAction.Slash].keyboardKeys.Add(Keys.X);
            actionMaps[(int)InputAction.Thrust].keyboardKeys.Add(Keys.Z);
            actionMaps[(int)InputAction.Primary].keyboardKeys.Add(Keys.S);
            actionMaps[(int)InputAction.Secondary].keyboardKeys.Add(Keys.A);
            actionMaps[(int)InputAction.ExitGame].keyboardKeys.Add(Keys.Z);
            actionMaps[(int)InputAction.ExitGame].keyboardKeys.Add(Keys.Back);

            actionMaps[(int)InputAction.Up].keyboardKeys.Add(Keys.Up);
            actionMaps[(int)InputAction.Down].keyboardKeys.Add(Keys.Down);
            actionMaps[(int)InputAction.Left].keyboardKeys.Add(Keys.Left);
            actionMaps[(int)InputAction.Right].keyboardKeys.Add(Keys.Right);

            actionMaps[(int)InputAction.LookUp].keyboardKeys.Add(Keys.I);
            actionMaps[(int)InputAction.LookDown].keyboardKeys.Add(Keys.K);
            actionMaps[(int)InputAction.LookLeft].keyboardKeys.Add(Keys.J);
            actionMaps[(int)InputAction.LookRight].keyboardKeys.Add(Keys.L);
        }

        /// <summary>
        /// Bindings for pad slots 1 to 4. Right-stick look directions go through IsButtonDown, not
        /// the 0.35 stick threshold that the left stick uses.
        /// </summary>
        private void SetDefaultGamepad()
        {
            actionMaps[(int)InputAction.Cancel].gamePadButtons.Add(Buttons.Back);
            actionMaps[(int)InputAction.Menu].gamePadButtons.Add(Buttons.Start);

            actionMaps[(int)InputAction.Ok].gamePadButtons.Add(Buttons.A);

            // A and B do double duty on pads: A for Ok and Slash, B for Primary and ExitGame.
            actionMaps[(int)InputAction.Slash].gamePadButtons.Add(Buttons.RightTrigger);
            actionMaps[(int)InputAction.Slash].gamePadButtons.Add(Buttons.A);
            actionMaps[(int)InputAction.Thrust].gamePadButtons.Add(Buttons.LeftTrigger);
            actionMaps[(int)InputAction.Thrust].gamePadButtons.Add(Buttons.X);
            actionMaps[(int)InputAction.Primary].gamePadButtons.Add(Buttons.RightShoulder);
            actionMaps[(int)InputAction.Secondary].gamePadButtons.Add(Buttons.LeftShoulder);
            actionMaps[(int)InputAction.Primary].gamePadButtons.Add(Buttons.B);
            actionMaps[(int)InputAction.Secondary].gamePadButtons.Add(Buttons.Y);
            actionMaps[(int)InputAction.ExitGame].gamePadButtons.Add(Buttons.B);

            actionMaps[(int)InputAction.Up].gamePadButtons.Add(Buttons.LeftThumbstickUp);
            actionMaps[(int)InputAction.Up].gamePadButtons.Add(Buttons.DPadUp);
            actionMaps[(int)InputAction.Down].gamePadButtons.Add(Buttons.LeftThumbstickDown);
            actionMaps[(int)InputAction.Down].gamePadButtons.Add(Buttons.DPadDown);
            actionMaps[(int)InputAction.Left].gamePadButtons.Add(Buttons.LeftThumbstickLeft);
            actionMaps[(int)InputAction.Left].gamePadButtons.Add(Buttons.DPadLeft);
            actionMaps[(int)InputAction.Right].gamePadButtons.Add(Buttons.LeftThumbstickRight);
            actionMaps[(int)InputAction.Right].gamePadButtons.Add(Buttons.DPadRight);

            actionMaps[(int)InputAction.LookUp].gamePadButtons.Add(Buttons.RightThumbstickUp);
            actionMaps[(int)InputAction.LookDown].gamePadButtons.Add(Buttons.RightThumbstickDown);
            actionMaps[(int)InputAction.LookLeft].gamePadButtons.Add(Buttons.RightThumbstickLeft);
            actionMaps[(int)InputAction.LookRight].gamePadButtons.Add(Buttons.RightThumbstickRight);
        }

        /// <summary>
        /// Same bindings as SetDefaultGamepad except the Back-to-Cancel entry.
        /// </summary>
        private void SetDefaultExtendedGamepad()
        {
            actionMaps[(int)InputAction.Menu].gamePadButtons.Add(Buttons.Start);
            actionMaps[(int)InputAction.Ok].gamePadButtons.Add(Buttons.A);
            actionMaps[(int)InputAction.Slash].gamePadButtons.Add(Buttons.RightTrigger);
            actionMaps[(int)InputAction.Slash].gamePadButtons.Add(Buttons.A);
            actionMaps[(int)InputAction.Thrust].gamePadButtons.Add(Buttons.LeftTrigger);
            actionMaps[(int)InputAction.Thrust].gamePadButtons.Add(Buttons.X);
            actionMaps[(int)InputAction.Primary].gamePadButtons.Add(Buttons.RightShoulder);
            actionMaps[(int)InputAction.Secondary].gamePadButtons.Add(Buttons.LeftShoulder);
            actionMaps[(int)InputAction.Primary].gamePadButtons.Add(Buttons.B);
            actionMaps[(int)InputAction.Secondary].gamePadButtons.Add(Buttons.Y);
            actionMaps[(int)InputAction.ExitGame].gamePadButtons.Add(Buttons.B);

            actionMaps[(int)InputAction.Up].gamePadButtons.Add(Buttons.LeftThumbstickUp);
            actionMaps[(int)InputAction.Up].gamePadButtons.Add(Buttons.DPadUp);
            actionMaps[(int)InputAction.Down].gamePadButtons.Add(Buttons.LeftThumbstickDown);
            actionMaps[(int)InputAction.Down].gamePadButtons.Add(Buttons.DPadDown);
            actionMaps[(int)InputAction.Left].gamePadButtons.Add(Buttons.LeftThumbstickLeft);
            actionMaps[(int)InputAction.Left].gamePadButtons.Add(Buttons.DPadLeft);
            actionMaps[(int)InputAction.Right].gamePadButtons.Add(Buttons.LeftThumbstickRight);
            actionMaps[(int)InputAction.Right].gamePadButtons.Add(Buttons.DPadRight);

            actionMaps[(int)InputAction.LookUp].gamePadButtons.Add(Buttons.RightThumbstickUp);
            actionMaps[(int)InputAction.LookDown].gamePadButtons.Add(Buttons.RightThumbstickDown);
            actionMaps[(int)InputAction.LookLeft].gamePadButtons.Add(Buttons.RightThumbstickLeft);
            actionMaps[(int)InputAction.LookRight].gamePadButtons.Add(Buttons.RightThumbstickRight);
        }

        /// <summary>
        /// Keyboard mode refreshes only keyboard snapshots, and pad mode refreshes only pad
        /// snapshots. Mouse snapshots are not touched here.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (ControllerType == ControllerType.Keyboard)
            {
                PreviousKeyboardState = CurrentKeyboardState;
                CurrentKeyboardState = InputManager.Input.GetKeyboard().GetState();
            }
            else
            {
                // Saves the state before this frame's check so a change from attached to detached
                // can be seen below.
                var wasAttached = attached;
                try
                {
                    if (attached)
                        attached = gamepad.IsAttached;
                    else
                    {
                        // Uses the enum's integer value minus one as the pad slot. This agrees
                        // with the slots ResetActionMaps assigns only while GamePadN has integer
                        // value N.
                        gamepad = InputManager.Input.GamePads[(int)ControllerType - 1];
                        attached = gamepad.IsAttached;
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    attached = false;
                }
                if (attached)
                {
                    PreviousGamePadState = CurrentGamePadState;
                    // Reads state through the input manager by player index instead of through the
                    // gamepad field.
                    CurrentGamePadState = InputManager.Input.GetGamePad((ExtendedPlayerIndex)((int)ControllerType - 1)).GetState();
                }
                // On the frame a pad drops out, both snapshots become empty states so no button
                // stays held. They remain empty while it is detached. On reconnect the previous
                // snapshot is still empty, so any button held then counts as triggered.
                if (!attached && wasAttached)
                {
                    PreviousGamePadState = new GamePadState();
                    CurrentGamePadState = new GamePadState();
                }
            }
        }

        /// <summary>
        /// Blanks every snapshot so nothing reads as pressed. After the next Update the previous
        /// snapshot is still blank, so a key or button still held then reports as triggered again.
        /// </summary>
        public void DropInputs()
        {
            PreviousGamePadState = new GamePadState();
            CurrentGamePadState = new GamePadState();
            PreviousKeyboardState = new KeyboardState();
            CurrentKeyboardState = new KeyboardState();
            LastMouseState = new MouseState();
            CurrentMouseState = new MouseState();
        }

        /// <summary>
        /// Returns movement with Y down positive. In pad mode the stick's raw analog value wins
        /// when either axis is past 0.35: stick (0.2, 0.5) gives (0.2, -0.5). Otherwise the action
        /// bindings give -1, 0 or +1 per axis, unnormalized. For example, DPad up with right gives
        /// (1, -1), and opposite keys cancel to 0.
        /// </summary>
        public Vector3 GetLeftVector()
        {
            Vector3 vector = Vector3.Zero;

            if (ControllerType != ControllerType.Keyboard)
            {
                vector = new Vector3(CurrentGamePadState.ThumbSticks.Left, 0);
                // The stick reports up as positive Y, so it is flipped to match the up-is-negative
                // convention used below and by getDirection.
                vector.Y = -vector.Y;

                if (vector.X > 0.35f || vector.X < -0.35f || vector.Y > 0.35f || vector.Y < -0.35f)
                {
                    return vector;
                }
                else
                {
                    vector = Vector3.Zero;
                }
            }

            // In pad mode the stick is inside the dead zone by this point, so its bound stick
            // directions cannot fire and only the DPad contributes.
            if (IsActionPressed(InputAction.Up)) { vector.Y -= 1; }
            if (IsActionPressed(InputAction.Down)) { vector.Y += 1; }
            if (IsActionPressed(InputAction.Left)) { vector.X -= 1; }
            if (IsActionPressed(InputAction.Right)) { vector.X += 1; }

            return vector;
        }

        /// <summary>
        /// Returns null when no look action is held or when opposite ones cancel out.
        /// </summary>
        public Direction? GetLookingDirection()
        {
            Vector3 vector = Vector3.Zero;

            if (IsActionPressed(InputAction.LookUp)) { vector.Y -= 1; }
            if (IsActionPressed(InputAction.LookDown)) { vector.Y += 1; }
            if (IsActionPressed(InputAction.LookLeft)) { vector.X -= 1; }
            if (IsActionPressed(InputAction.LookRight)) { vector.X += 1; }

            return getDirection(vector);
        }
        #endregion

        #region Static Helper Functions
        /// <summary>
        /// Negative Y means up. Pure horizontal or vertical input maps directly. A diagonal goes to
        /// the next direction clockwise: up-right gives Right, down-right gives Down, down-left
        /// gives Left, up-left gives Up. Zero input returns null.
        /// </summary>
        public static Direction? getDirection(Vector3 input)
        {
            if (input == Vector3.Zero)
            { return null; }
            bool flat = input.Y == 0;
            bool upright = input.X == 0;
            bool up = input.Y < 0;
            bool down = input.Y > 0;
            bool right = input.X > 0;
            bool left = input.X < 0;

            if (flat)
            {
                if (right)
                    return Direction.Right;
                return Direction.Left;
            }
            if (upright)
            {
                if (up)
                    return Direction.Up;
                return Direction.Down;
            }

            if (up && right)
                return Direction.Right;
            if (right && down)
                return Direction.Down;

            if (down && left)
                return Direction.Left;
            return Direction.Up;
        }

        #endregion
    }
}
