using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    /// <summary>
    /// Intro screen.
    /// </summary>
    public sealed class IntroState : BaseState
    {
        private static readonly string XBoxContinueString = "Press Start to continue";
        private static readonly string PCContinueString = "Press Enter to continue";

        private Texture2D background;
        private Vector2 backgroundOffset;
        private Rectangle backgroundSize;
        private Texture2D splash;
        private Texture2D glow;
        private Texture2D rays;
        private bool complete;
        private SpriteBatch spriteBatch;

        private Vector2 position;
        private Vector2 splashPosition;
        private Vector2 textPosition;
        private Vector2 position4;

        private float alpha;
        private SpriteFont font;
        private float glowRotation;
        private float glowScale = 1;
        private float inc = .0001f;
        private float amplitude = .1f;

        public override GamerPresenceMode PresenceMode
        {
            get { return GamerPresenceMode.EnteringNewMenu; }
        }

        public IntroState(GraphicsDeviceManager graphics, ContentManager content, IGameState previous, IGameState next)
            : base(graphics, content, previous, next)
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            // adjust camera
            camera.Distance = -250;
            camera.Reset(graphics);
            camera.Elevation = 30;
        }

        public override bool IsComplete { get { return complete; } }

        public override void LoadContent()
        {
            // background
            background = content.Load<Texture2D>("Textures\\background");
            // splash
            splash = content.Load<Texture2D>("Textures\\splash");
            var backgroundSize = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
            this.backgroundSize = backgroundSize;
            backgroundOffset = new Vector2((backgroundSize.Width - background.Width) / 2, (backgroundSize.Height - background.Height) / 2);

            font = content.Load<SpriteFont>("Fonts\\RotorMania");
            splashPosition = new Vector2(backgroundSize.Width / 2 - splash.Width / 2, backgroundSize.Height / 2 - splash.Height / 2);
            textPosition.X = backgroundSize.Width / 2 - font.MeasureString(XBoxContinueString).X / 2;
            textPosition.Y = splashPosition.Y + 160;
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            if (!IsSuspended)
            {
                IdentifyPlayer();

                if (playerDetected)
                {
                    complete = true;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
            spriteBatch.Draw(background, backgroundOffset, Color.White);
            spriteBatch.Draw(splash, splashPosition, null, Color.White);

            string text = PCContinueString;
#if XBOX360
            text = XBoxContinueString;
#endif
            if (System.DateTime.Now.Second % 2 == 0)
            {
                spriteBatch.DrawString(font, text, textPosition, Color.White);
            }

            spriteBatch.End();
        }
    }
}
