using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RotorMania
{
    /// <summary>
    /// Common ground of the game states: the links to the states around it, the camera, the
    /// substates, and the player that controls the game.
    /// </summary>
    public abstract class BaseState : IGameState
    {
        /// <summary>
        /// The name shown when nobody is signed in on the controlling pad.
        /// </summary>
        private static readonly string GuestName = "Guest";

        /// <summary>
        /// The player who pressed Enter or Start at the intro, their name and their picture (null
        /// for a guest).
        /// </summary>
        public static PlayerIndex controllingPlayer = PlayerIndex.One;
        public static string PlayerTagName = GuestName;
        public static Texture2D PlayerImage;

        protected readonly GraphicsDeviceManager graphics;
        protected readonly ContentManager content;
        protected IGameState previous;
        protected IGameState next;
        protected readonly Camera camera;
        protected readonly List<IGameState> substates = new List<IGameState>();

        /// <summary>
        /// Set by IdentifyPlayer once a player has pressed Enter or Start.
        /// </summary>
        protected bool playerDetected;

        private KeyboardState previousKeyboardState;
        private readonly GamePadState[] previousGamePadStates = new GamePadState[4];

        protected BaseState(GraphicsDeviceManager graphics, ContentManager content, IGameState previous, IGameState next)
        {
            this.graphics = graphics;
            this.content = content;
            this.previous = previous;
            this.next = next;
            camera = new Camera(graphics);
        }

        public IGameState Previous { get { return previous; } set { previous = value; } }
        public IGameState Next { get { return next; } set { next = value; } }
        public bool IsSuspended { get; set; }

        public void Add(IGameState sub)
        {
            substates.Add(sub);
        }

        /// <summary>
        /// The presence shown to Xbox LIVE while this state runs.
        /// </summary>
        public abstract GamerPresenceMode PresenceMode { get; }
        public abstract bool IsComplete { get; }
        public abstract void LoadContent();
        public abstract void UnloadContent();
        public abstract void Update(GameTime gameTime);
        public abstract void Draw(GameTime gameTime);

        /// <summary>
        /// A new press of Enter takes player one, a new press of Start the pad that pressed it.
        /// </summary>
        protected void IdentifyPlayer()
        {
            KeyboardState keys = Keyboard.GetState();
            if (Util.SinglePress(Keys.Enter, keys, previousKeyboardState))
            {
                SetPlayer(PlayerIndex.One);
            }
            previousKeyboardState = keys;

            for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index++)
            {
                GamePadState pad = GamePad.GetState(index);
                if (Util.SinglePress(Buttons.Start, pad, previousGamePadStates[(int)index]))
                {
                    SetPlayer(index);
                }
                previousGamePadStates[(int)index] = pad;
            }
        }

        private void SetPlayer(PlayerIndex index)
        {
            controllingPlayer = index;
            playerDetected = true;

            SignedInGamer gamer = Gamer.SignedInGamers[index];
            if (gamer != null)
            {
                PlayerTagName = gamer.Gamertag;
                PlayerImage = gamer.GetProfile().GamerPicture;
                gamer.Presence.PresenceMode = PresenceMode;
            }
            else
            {
                PlayerTagName = GuestName;
                PlayerImage = null;
            }
        }
    }
}
