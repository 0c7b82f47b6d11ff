/*
 * Fades a centred logo in and then out once and plays the logo sound on the first unsuspended
 * update. IsComplete turns true once the fade has come back down to near transparent.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace RotorMania
{
    public sealed class LogoState : BaseState
    {
        private Texture2D logo;
        private bool complete;
        private byte alpha = 2;
        private int inc = 2;
        private SpriteBatch spriteBatch;
        private Vector2 position;
        private bool logoPlayed;

        public override GamerPresenceMode PresenceMode
        {
            get
            {
                return GamerPresenceMode.AtMenu;
            }
        }

        public LogoState(GraphicsDeviceManager graphics, ContentManager content, IGameState previous, IGameState next)
            : base(graphics, content, previous, next)
        {
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
        }

        public override bool IsComplete
        {
            get
            {
                return complete;
            }
        }

        public override void LoadContent()
        {
            logo = content.Load<Texture2D>("Textures\\logo");
            // Top-left corner that centres the logo in the viewport.
            position = new Vector2(graphics.GraphicsDevice.Viewport.Width / 2 - logo.Width / 2, graphics.GraphicsDevice.Viewport.Height / 2 - logo.Height / 2);
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        private void PlaySound()
        {
            if (!logoPlayed)
            {
                // play logo sound
                SoundProxy.PlaySound("logo");
                logoPlayed = true;
            }
        }

        public override void Update(GameTime gameTime)
        {
            // While suspended, neither the sound nor the fade advances.
            if (!IsSuspended)
            {
                PlaySound();

                if (alpha < 2)
                {
                    complete = true; 
                }
                // Alpha climbs by 2 from 2 to 252, then the step turns negative and alpha falls by
                // 2 per update.
                if (alpha > 250)
                {
                    inc = -inc;
                }

                // Casting -2 to byte gives 254, and the byte addition wraps modulo 256, so adding
                // it lowers alpha by 2. From 2 it wraps to 0, and the next update sees alpha below
                // 2 and sets complete.
                alpha += (byte)inc;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            spriteBatch.Draw(logo, position, null, new Color(255, 255, 255, alpha));
            spriteBatch.End();
        }
    }
}
