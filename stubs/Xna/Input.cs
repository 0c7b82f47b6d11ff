// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework.Input): the keyboard is the keys typed in
// the terminal, each held down for one frame; no game pad is connected. Tests may set either state.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Microsoft.Xna.Framework.Input
{
    /// <summary>Values as in XNA, which are those of System.ConsoleKey.</summary>
    public enum Keys
    {
        None = 0, Tab = 9, Enter = 13, Escape = 27, Space = 32, Left = 37, Up = 38, Right = 39, Down = 40, Delete = 46,
        A = 65, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, OemPlus = 187, OemMinus = 189
    }

    public enum Buttons { A, B, Start }

    public enum ButtonState { Released, Pressed }

    public struct KeyboardState
    {
        readonly Keys[] keys;

        public KeyboardState(params Keys[] keys) { this.keys = keys; }

        public bool IsKeyDown(Keys key) { return keys != null && Array.IndexOf(keys, key) >= 0; }
        public bool IsKeyUp(Keys key) { return !IsKeyDown(key); }

        internal bool IsEmpty { get { return keys == null || keys.Length == 0; } }
    }

    public static class Keyboard
    {
        static readonly ConcurrentQueue<KeyboardState> typed = new ConcurrentQueue<KeyboardState>();
        static KeyboardState current;

        public static KeyboardState GetState() { return current; }

        /// <summary>Queues keys to hold down for one frame, one a frame; a frame with none follows.</summary>
        internal static void Type(params Keys[] keys) { typed.Enqueue(new KeyboardState(keys)); }

        internal static void NextFrame()
        {
            if (!current.IsEmpty || !typed.TryDequeue(out current))
                current = new KeyboardState();
        }

        /// <summary>Reads the terminal's keys, unless input is redirected.</summary>
        internal static void StartTerminal()
        {
            if (!Console.IsInputRedirected)
                new Thread(ReadTerminal) { IsBackground = true }.Start();
        }

        static readonly Keys[] TypedKeys = { Keys.Tab, Keys.Enter, Keys.Escape, Keys.Space, Keys.Left, Keys.Up, Keys.Right, Keys.Down, Keys.Delete };

        /// <summary>Arrows, Enter, Escape, Tab, Space, Delete, letters, '-' and '+'; Shift+arrow also holds LeftShift.</summary>
        static void ReadTerminal()
        {
            while (true)
            {
                ConsoleKeyInfo info = Console.ReadKey(true);
                Keys key = (Keys)info.Key;
                if (info.KeyChar == '+' || info.KeyChar == '-')
                    key = info.KeyChar == '+' ? Keys.OemPlus : Keys.OemMinus;
                else if ((key < Keys.A || key > Keys.Z) && Array.IndexOf(TypedKeys, key) < 0)
                    continue;

                if (key >= Keys.Left && key <= Keys.Down && (info.Modifiers & ConsoleModifiers.Shift) != 0)
                    Type(key, Keys.LeftShift);
                else
                    Type(key);
            }
        }
    }

    public struct GamePadThumbSticks
    {
        public Vector2 Left { get; internal set; }
        public Vector2 Right { get; internal set; }
    }

    public struct GamePadDPad
    {
        public ButtonState Up { get; internal set; }
        public ButtonState Down { get; internal set; }
    }

    public struct GamePadState
    {
        readonly Buttons[] buttons;

        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, params Buttons[] buttons)
            : this()
        {
            ThumbSticks = new GamePadThumbSticks { Left = leftThumbStick, Right = rightThumbStick };
            this.buttons = buttons;
        }

        public GamePadThumbSticks ThumbSticks { get; private set; }
        public GamePadDPad DPad { get; private set; }

        public bool IsButtonDown(Buttons button) { return buttons != null && Array.IndexOf(buttons, button) >= 0; }
        public bool IsButtonUp(Buttons button) { return !IsButtonDown(button); }
    }

    public static class GamePad
    {
        static readonly GamePadState[] states = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex) { return states[(int)playerIndex]; }

        /// <summary>Holds a pad's state until it is set again; none is connected otherwise.</summary>
        internal static void SetState(PlayerIndex playerIndex, GamePadState state) { states[(int)playerIndex] = state; }
    }
}
