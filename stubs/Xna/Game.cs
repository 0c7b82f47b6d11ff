// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework game loop): Run initializes, then runs
// frames of Update and Draw at 60 a second until Exit; Tick runs one frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    /// <summary>
    /// GameTime carries no times in this stub, unlike XNA, whose GameTime reports elapsed and total
    /// game time.
    /// </summary>
    public class GameTime { }

    public class GameServiceContainer : IServiceProvider
    {
        public object GetService(Type serviceType) { return null; }
    }

    public class GameComponent
    {
        public GameComponent(Game game) { }
    }

    public class Game : IDisposable
    {
        static readonly TimeSpan FrameTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        readonly GameTime time = new GameTime();
        bool initialized, exiting;
        internal GraphicsDeviceManager graphicsManager;

        public Game()
        {
            Content = new ContentManager(new GameServiceContainer());
        }

        public ContentManager Content { get; set; }
        public List<GameComponent> Components { get; } = new List<GameComponent>();
        public GraphicsDevice GraphicsDevice { get { return graphicsManager.GraphicsDevice; } }
        /// <summary>
        /// Always true here; in XNA it is false while the game window lacks focus.
        /// </summary>
        public bool IsActive { get { return true; } }

        /// <summary>Raised once, when Exit is first called.</summary>
        public event EventHandler<EventArgs> Exiting;

        public void Run()
        {
            Keyboard.StartTerminal();
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!exiting)
            {
                Tick();
                frames++;
                TimeSpan ahead = TimeSpan.FromTicks(frames * FrameTime.Ticks) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                    Thread.Sleep(ahead);
            }
        }

        /// <summary>Runs one frame: input, Update, Draw, music, then the screen; the first initializes.</summary>
        public void Tick()
        {
            if (!initialized)
            {
                initialized = true;
                Initialize();
            }
            Keyboard.NextFrame();
            Update(time);
            Draw(time);
            MediaPlayer.Advance(FrameTime);
            GraphicsDevice.Present();
        }

        public void Exit()
        {
            if (!exiting)
            {
                exiting = true;
                if (Exiting != null)
                    Exiting(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Components in the list are never initialized or updated in this stub, unlike XNA, whose
        /// Game initializes and updates each of them.
        /// </summary>
        protected virtual void Initialize() { LoadContent(); }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        public void Dispose() { UnloadContent(); }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public GraphicsDeviceInformation GraphicsDeviceInformation { get; internal set; }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsManager = this;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool IsFullScreen { get; set; }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        /// <summary>Makes the device from the preferred settings, as the handlers leave them.</summary>
        public void ApplyChanges()
        {
            PresentationParameters parameters = new PresentationParameters
            {
                BackBufferWidth = PreferredBackBufferWidth,
                BackBufferHeight = PreferredBackBufferHeight,
                IsFullScreen = IsFullScreen
            };
            PreparingDeviceSettingsEventArgs args = new PreparingDeviceSettingsEventArgs();
            args.GraphicsDeviceInformation = new GraphicsDeviceInformation { PresentationParameters = parameters };
            if (PreparingDeviceSettings != null)
                PreparingDeviceSettings(this, args);
            GraphicsDevice = new GraphicsDevice(args.GraphicsDeviceInformation.PresentationParameters);
        }
    }
}
