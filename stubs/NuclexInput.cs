// Nuclex.Input replacement: a small stand-in for the Nuclex.Input library, which NuGet does not
// serve. It holds only the members that the game calls and reads the keyboard and the game pads
// through MonoGame's own input classes.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using Nuclex.Input.Devices;

namespace Nuclex.Input
{
    /// <summary>
    /// Index of one of the eight game pads that the input manager offers.
    /// </summary>
    public enum ExtendedPlayerIndex
    {
        One, Two, Three, Four, Five, Six, Seven, Eight
    }

    /// <summary>
    /// Takes a snapshot of the keyboard and of eight game pads on each Update.
    /// </summary>
    public class InputManager : IDisposable
    {
        const int gamePadCount = 8;

        private readonly KeyboardDevice keyboard = new KeyboardDevice();
        private readonly GamePadDevice[] gamePads = new GamePadDevice[gamePadCount];

        public InputManager()
        {
            for (int i = 0; i < gamePadCount; i++)
                gamePads[i] = new GamePadDevice(i);
            Update();
        }

        /// <summary>
        /// The eight game pads, attached or not, in index order.
        /// </summary>
        public IList<IGamePad> GamePads
        {
            get { return Array.AsReadOnly<IGamePad>(gamePads); }
        }

        public IKeyboard GetKeyboard()
        {
            return keyboard;
        }

        public IGamePad GetGamePad(ExtendedPlayerIndex index)
        {
            return gamePads[(int)index];
        }

        public void Update()
        {
            keyboard.Update();
            foreach (GamePadDevice gamePad in gamePads)
                gamePad.Update();
        }

        public void Dispose()
        {
        }

        private class KeyboardDevice : IKeyboard
        {
            private KeyboardState state;

            public void Update()
            {
                state = Keyboard.GetState();
            }

            public KeyboardState GetState()
            {
                return state;
            }
        }

        private class GamePadDevice : IGamePad
        {
            private readonly int index;
            private GamePadState state;
            private GamePadCapabilities capabilities;

            public GamePadDevice(int index)
            {
                this.index = index;
            }

            public string Name
            {
                get { return capabilities.IsConnected ? capabilities.DisplayName : "Game pad " + (index + 1); }
            }

            public bool IsAttached
            {
                get { return capabilities.IsConnected; }
            }

            public void Update()
            {
                capabilities = GamePad.GetCapabilities(index);
                state = capabilities.IsConnected ? GamePad.GetState(index) : GamePadState.Default;
            }

            public GamePadState GetState()
            {
                return state;
            }
        }
    }
}

namespace Nuclex.Input.Devices
{
    /// <summary>
    /// A keyboard whose state was taken on the input manager's last Update.
    /// </summary>
    public interface IKeyboard
    {
        KeyboardState GetState();
    }

    /// <summary>
    /// A game pad whose state was taken on the input manager's last Update.
    /// </summary>
    public interface IGamePad
    {
        string Name { get; }
        bool IsAttached { get; }
        GamePadState GetState();
    }
}
