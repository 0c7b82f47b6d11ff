#region File Description
//-----------------------------------------------------------------------------
// OptionsDialog.cs
//
//-----------------------------------------------------------------------------
#endregion
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion
namespace RotorMania
{
	/// <summary>
	/// A set of generically named options
	/// </summary>
	public sealed class OptionsDialog : Dialog
	{
		/// <summary>
		/// The options to display
		/// </summary>
		Options options;

		/// <summary>
		/// A bit of strange, but basic animation
		/// </summary>
		float alpha;

		/// <summary>
		/// The index of the selected option
		/// </summary>
		int index;

		/// <summary>
		/// The index of the current selected option
		/// </summary>
		public int Selected
		{
			get
			{
				return index;
			}

			set
			{
				index = value;
			}
		}

		public Options Options
        {
			get
            {
				return options;
            }

			set
            {
				options = value;
            }
        }

		/// <summary>
		/// The left pixel margin of the dialog
		/// </summary>
		int leftMargin = 75;

		/// <summary>
		/// The left pixel margin of the dialog
		/// </summary>
		public int LeftMargin
		{
			get
			{
				return leftMargin;
			}

			set
			{
				leftMargin = value;
			}
		}

		/// <summary>
		/// The top pixel margin of the dialog (should not be overridden)
		/// </summary>
		int topMargin = 100;

		/// <summary>
		/// The top pixel margin of the dialog (should not be overridden)
		/// </summary>
		public int TopMargin
		{
			get
			{
				return topMargin;
			}

			set
			{
				topMargin = value;
			}
		}

		/// <summary>
		/// Holding key state
		/// </summary>
		KeyboardState previousKeyboardState = Keyboard.GetState();

		/// <summary>
		/// Holding key state
		/// </summary>
		GamePadState previousGamepadState = GamePad.GetState(BaseState.controllingPlayer);

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="options">The set of options that define the dialog</param>
		public OptionsDialog(Options options, GraphicsDeviceManager graphics, string background)
			: base(graphics, background)
		{
			this.options = options;
		}

		/// <summary>
		/// Overridden
		/// </summary>
		public override void Draw()
		{
			// Nothing is drawn while the dialog is hidden, so a hidden dialog costs no sprite
			// batch work.
			if (!IsActive)
				return;

			base.Draw();

			// Vertical pixel step between visible rows; hidden options take no row, so later rows
			// move up to close the gap.
			const int SPACER = 39;

			Color color = Color.Black;
			Color select = Color.DarkRed;
			Color disabled = Color.Gray;
			disabled.A = 200;
			// This replaces the gray with alpha 200 set above, so disabled items draw opaque dark
			// gray.
			disabled = new Color(80, 80, 80);

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
			float y = Position.Y;
			float x = Position.X + LeftMargin;
			y += TopMargin;
			Option[] items = options.Items;

			// i counts every option, hidden ones included, so it lines up with index, which is an
			// index into the full Items array.
			int i = 0;
			foreach (Option option in items)
			{
				if (option.Visible)
				{
					if (i == index)
					{
						spriteBatch.DrawString(font, "-", new Vector2(x, y),
							option.Enabled ? select : disabled);
						// Only the selected row wobbles: GetOffset moves it up to 1.5 pixels
						// either side of x + 20, leaving room for the dash.
						spriteBatch.DrawString(font, option.ToString(), new Vector2(GetOffset(x + 20), y), 
							option.Enabled ? select : disabled);
					}
					else
					{
						spriteBatch.DrawString(font, option.ToString(), new Vector2(x, y), option.Enabled ? color : disabled);
					}
					y += SPACER;
				}
				i++;
			}

			spriteBatch.End();
		}

		/// <summary>
		/// Overridden
		/// </summary>
		/// <param name="action"></param>
		protected override void FireClosedEvent(UserAction action)
        {
			// A disabled option cannot close the dialog on confirm, but Cancel always closes it.
			if (options[Selected].Enabled || action == UserAction.Cancel)
			{
				base.FireClosedEvent(action);
			}
		}

		/// <summary>
		/// Overridden
		/// </summary>
		/// <param name="gameTime"></param>
		public override void Update(GameTime gameTime)
		{
			base.Update(gameTime);

			// The phase advances 0.2 radians per update and wraps at 2π, so one wobble cycle takes
			// about 32 updates.
			alpha += 0.2f;
			alpha %= MathHelper.TwoPi;

			// This dialog never shows "Unlock Full Game", even when the trial check elsewhere
			// turns it visible each frame.
			if (options.Contains("Unlock Full Game"))
			{
				options["Unlock Full Game"].Visible = false;
			}
		}

		/// <summary>
		/// Used to produce a trippy effect on current selected item
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		float GetOffset(float p)
		{
			// The result stays within p ± 1.5.
			return (float)(p + 1.5 * System.Math.Cos(alpha));
		}

		/// <summary>
		/// Decrements the index
		/// </summary>
		void DecrementIndex()
		{
			// Moving up from the first item wraps to the last one.
			index--;
			if (index < 0)
			{
				index = options.Count - 1;
			}

			// Hidden items are skipped, wrapping past the first item to the last.
			while (!options[index].Visible)
			{
				index = (index + options.Count - 1) % options.Count;
			}

			SoundProxy.PlaySound("menu");
		}

		/// <summary>
		/// Increments the index
		/// </summary>
		void IncrementIndex()
		{
			index++;
			// Moving down from the last item wraps to the first one, and hidden items are skipped
			// with the same wrap.
			index = index % options.Count;

			while (!options[index].Visible)
			{
				index = (index + 1) % options.Count;
			}

			SoundProxy.PlaySound("menu");
		}

		protected override void HandlePCInputs()
		{
			KeyboardState state = Keyboard.GetState();

			// The key counts only on the frame it goes down, so holding it does not repeat.
			if (state.IsKeyDown(Keys.Enter) && previousKeyboardState.IsKeyUp(Keys.Enter))
			{
				// A disabled option can be highlighted but never selected.
				if (options[index].Enabled)
				{
					SoundProxy.PlaySound("menuset");
					options[index].Select();
				}
			}
			else if (state.IsKeyDown(Keys.Up) && previousKeyboardState.IsKeyUp(Keys.Up))
			{
				DecrementIndex();
			}
			else if (state.IsKeyDown(Keys.Down) && previousKeyboardState.IsKeyUp(Keys.Down))
			{
				IncrementIndex();
			}

			previousKeyboardState = state;
		}

		protected override void HandleXBoxInputs()
		{
			GamePadState state = GamePad.GetState(BaseState.controllingPlayer);

			if (state.IsButtonDown(Buttons.A) && previousGamepadState.IsButtonUp(Buttons.A))
			{
				if (options[index].Enabled)
				{
					SoundProxy.PlaySound("menuset");
					options[index].Select();
				}
			}
			else if ((state.ThumbSticks.Left.Y > 0 && (previousGamepadState.ThumbSticks.Left.Y == 0f || previousGamepadState.ThumbSticks.Left.Y < 0f)) || state.DPad.Up == ButtonState.Pressed && previousGamepadState.DPad.Up == ButtonState.Released)
			{
				DecrementIndex();
			}
			else if ((state.ThumbSticks.Left.Y < 0 && (previousGamepadState.ThumbSticks.Left.Y == 0f || previousGamepadState.ThumbSticks.Left.Y > 0f)) || state.DPad.Down == ButtonState.Pressed && previousGamepadState.DPad.Down == ButtonState.Released)
			{
				IncrementIndex();
			}

			// The previous state must be stored every frame, or every later frame would look like
			// a new press.
			previousGamepadState = state;
		}
	}
}
