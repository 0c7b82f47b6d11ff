using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;


namespace RotorMania
{
    /// <summary>
    /// A simple message dialog.
    /// </summary>
    /// 
    public sealed class ThankYouDialog : Dialog
    {

        /// <summary>
        /// The name of the thank you note file.
        /// </summary>
        /// 

        static string ThankYouNote = "thankyou";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// 
        /// <param name="graphics">
        /// Object used for communicating with the graphics hardware.
        /// </param>

        public ThankYouDialog(GraphicsDeviceManager graphics)
            : base(graphics, ThankYouNote)
        {
            // Drawn without an opaque backdrop, so the screen beneath stays visible.
            Transparent = true;
        }

        /// <summary>
        /// Initializes the game instance.
        /// </summary>
        /// 
        /// <param name="content">
        /// Content manager for this game instance.
        /// </param>

        public override void Load(ContentManager content)
        {
            base.Load(content);

            // load the "Large" font; used for the name of the player

            font = content.Load<SpriteFont>(@"Fonts\Large");
            // The backdrop size is set to zero after base.Load, so only the note and the player
            // name show.
            back.Width = 0;
            back.Height = 0;
            
        }

        /// <summary>
        /// Draws the current frame of the game instance.
        /// </summary>

        public override void Draw()
        {
            base.Draw();

            spriteBatch.Begin();

            // The name goes at a fixed offset from the dialog origin, so the note image must keep
            // its layout for the text to line up.
            spriteBatch.DrawString(font, string.Format("{0},", BaseState.PlayerTagName), new Vector2(Position.X + 213, Position.Y + 55), Color.DarkBlue);

            spriteBatch.End();
        }

        /// <summary>
        /// Any user action closes the note.
        /// </summary>
        protected override bool ShouldClose(UserAction action)
        {
            // let the dialog close 

            return true;
        }

        protected override void HandlePCInputs()
        {
            // no interaction
        }

        protected override void HandleXBoxInputs()
        {
            // no interaction
        }
    }
}
