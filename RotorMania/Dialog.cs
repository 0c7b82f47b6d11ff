#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion
namespace RotorMania
{
	/// <summary>
	/// A background centred on the screen that takes the player's keys while it is active and
	/// tells its owner when the player accepts or cancels it
	/// </summary>
	public abstract class Dialog
	{
		/// <summary>
		/// What the player did to close the dialog
		/// </summary>
		public enum UserAction
		{
			Accept,
			Cancel
		}

		public delegate void Closed(UserAction action);

		/// <summary>
		/// Raised when the player accepts (Enter or A) or cancels (Escape or B) the dialog; the
		/// handler decides whether to hide it
		/// </summary>
		public event Closed ClosedEvent;

		protected readonly GraphicsDeviceManager graphics;
		protected SpriteBatch spriteBatch;
		protected SpriteFont font;
		protected Texture2D background;

		/// <summary>
		/// The area darkened behind the dialog, the whole viewport unless changed
		/// </summary>
		protected Rectangle back;

		readonly string backgroundName;
		KeyboardState previousKeyboardState;
		GamePadState previousGamePadState;

		protected Dialog(GraphicsDeviceManager graphics, string background)
		{
			this.graphics = graphics;
			backgroundName = background;
		}

		/// <summary>
		/// Whether the dialog is shown without darkening what lies behind it
		/// </summary>
		public bool Transparent { get; set; }

		public bool IsActive { get; set; }

		/// <summary>
		/// The top left corner of the background, centred in the viewport
		/// </summary>
		public Vector2 Position
		{
			get
			{
				Viewport viewport = graphics.GraphicsDevice.Viewport;
				return new Vector2((viewport.Width - background.Width) / 2, (viewport.Height - background.Height) / 2);
			}
		}

		public int Width
		{
			get
			{
				return background.Width;
			}
		}

		public virtual void Load(ContentManager content)
		{
			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
			background = content.Load<Texture2D>("Textures\\" + backgroundName);
			font = content.Load<SpriteFont>("Fonts\\Small");
			back = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);
		}

		/// <summary>
		/// Shows the dialog; the keys already down when it opens do not act in it
		/// </summary>
		public virtual void Show()
		{
			IsActive = true;
			previousKeyboardState = Keyboard.GetState();
			previousGamePadState = GamePad.GetState(BaseState.controllingPlayer);
		}

		public virtual void Hide()
		{
			IsActive = false;
		}

		public virtual void Update(GameTime gameTime)
		{
			if (!IsActive)
				return;

			HandlePCInputs();
			HandleXBoxInputs();

			KeyboardState keys = Keyboard.GetState();
			GamePadState pad = GamePad.GetState(BaseState.controllingPlayer);
			if (Util.SinglePress(Keys.Enter, keys, previousKeyboardState) || Util.SinglePress(Buttons.A, pad, previousGamePadState))
			{
				Close(UserAction.Accept);
			}
			else if (Util.SinglePress(Keys.Escape, keys, previousKeyboardState) || Util.SinglePress(Buttons.B, pad, previousGamePadState))
			{
				Close(UserAction.Cancel);
			}

			previousKeyboardState = keys;
			previousGamePadState = pad;
		}

		void Close(UserAction action)
		{
			if (ShouldClose(action))
				FireClosedEvent(action);
		}

		public virtual void Draw()
		{
			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
			if (!Transparent)
			{
				spriteBatch.Draw(background, back, new Color(0, 0, 0, 160));
			}
			spriteBatch.Draw(background, Position, Color.White);
			spriteBatch.End();
		}

		/// <summary>
		/// Whether the action closes the dialog
		/// </summary>
		protected virtual bool ShouldClose(UserAction action)
		{
			return true;
		}

		protected virtual void FireClosedEvent(UserAction action)
		{
			if (ClosedEvent != null)
				ClosedEvent(action);
		}

		protected abstract void HandlePCInputs();

		protected abstract void HandleXBoxInputs();
	}
}
