#region File Description
//-----------------------------------------------------------------------------
// MenuState.cs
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
	/// Handles the user event model of the main menu
	/// </summary>
	public sealed class MenuState : BaseState
	{
		/// <summary>
		/// Set when a menu choice leads to play; TheGame checks IsComplete after each Update, then
		/// unloads this state and loads Next. LoadContent clears it again because TheGame reuses
		/// this same instance when play returns to the menu.
		/// </summary>
		bool complete = false;
		SpriteBatch spriteBatch;
		/// <summary>
		/// Remembers the main menu cursor across LoadContent calls, so returning from play puts the
		/// highlight back on the last item chosen; Update copies it from the dialog on every frame.
		/// </summary>
		int index;
		internal OptionsDialog mainOptionsDlg;
		internal BasicDialog controlsDlg;
		internal ThankYouDialog thankYouDlg;
		internal AwardsDialog awardsDlg;
		internal BasicDialog errorDlg;
		Texture2D background;
		readonly MainOptions options = MainOptions.Instance;
		Rectangle dimension;
		Vector2 backgroundOffset;
		Rectangle backgroundSize;
		bool inited;
		Song introSong;


		public override bool IsComplete
		{
			get
			{
				return complete;
			}
		}

		public override GamerPresenceMode PresenceMode
		{
			get
			{
				return GamerPresenceMode.AtMenu;
			}
		}

        public MenuState(GraphicsDeviceManager graphics, ContentManager content)
            : base(graphics, content, null, null)
        {
        }

		public override void LoadContent()
		{
			// Saved options are read only on the first load, so later visits to the menu keep the
			// values changed during the session rather than reloading the file.
			if (!inited)
			{
				// LoadOptions gives null when no storage device is chosen, the file is missing or
				// it fails to deserialize; the current option values then stay as they are.
				OptionsSave options = StorageProxy.LoadOptions(PlayerTagName);
				if (options != null)
				{
					MainOptions.Instance["Difficulty"].Value = options.difficulty;
					MainOptions.Instance["Sound"].Value = options.sound;
					MainOptions.Instance["Music"].Value = options.music;
				}

				inited = true;
			}

			SoundProxy.RepeatTrack(true);

			dimension = new Rectangle(0, 0, graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height);

			complete = false;
			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
			// Every dialog is rebuilt on each load, so the handlers below attach to fresh
			// instances and are not added twice to old ones.
			mainOptionsDlg = new OptionsDialog(this.options, graphics, "maindlg");
			mainOptionsDlg.Selected = index;
			mainOptionsDlg.Load(content);
			mainOptionsDlg.ClosedEvent += new Dialog.Closed(mainOptionsDlg_ClosedEvent);
			// Only the main menu starts visible; the other dialogs stay hidden until a menu choice
			// shows them.
			mainOptionsDlg.Show();

			controlsDlg = new BasicDialog(graphics, "controlsdlg");
			controlsDlg.Load(content);
			controlsDlg.ClosedEvent += new Dialog.Closed(controlsDlg_ClosedEvent);

            errorDlg = new BasicDialog(graphics, "errordlg");
            errorDlg.Load(content);
            errorDlg.ClosedEvent += new Dialog.Closed(errorDlg_ClosedEvent);
            
			background = content.Load<Texture2D>("Textures\\background");

			thankYouDlg = new ThankYouDialog(graphics);
			thankYouDlg.Load(content);
			thankYouDlg.ClosedEvent += new Dialog.Closed(thankYouDlg_ClosedEvent);

			awardsDlg = new AwardsDialog(graphics);
			awardsDlg.Load(content);
			awardsDlg.ClosedEvent += new Dialog.Closed(awardsDlg_ClosedEvent);

			// Centers the background with integer division: a 1280x720 viewport and a 1920x1080
			// texture give an offset of (-320, -180), so the edges overflow the screen equally.
			backgroundOffset = new Vector2((dimension.Width - background.Width) / 2, (dimension.Height - background.Height) / 2);
			backgroundSize = dimension;

			SoundProxy.RepeatTrack(true);
			introSong = content.Load<Song>("Audio\\intro");
			SoundProxy.PlayTrack(introSong);
		}


        /// <summary>
        /// Each secondary dialog, whatever the action, hands control back to the main menu.
        /// </summary>
        private void errorDlg_ClosedEvent(Dialog.UserAction action)
        {
            mainOptionsDlg.Show();
            errorDlg.Hide();
        }


        private void awardsDlg_ClosedEvent(Dialog.UserAction action)
        {
            mainOptionsDlg.Show();
            awardsDlg.Hide();
        }


		void thankYouDlg_ClosedEvent(Dialog.UserAction action)
		{
			mainOptionsDlg.Show();
			thankYouDlg.Hide();
		}


		void controlsDlg_ClosedEvent(Dialog.UserAction action)
		{
			mainOptionsDlg.Show();
			controlsDlg.Hide();
		}


		/// <summary>
		/// Handles the closed event for the main menu
		/// </summary>
		/// <param name="action"></param>
		void mainOptionsDlg_ClosedEvent(Dialog.UserAction action)
		{
			//Cancel does nothing in the main menu
			if(action != Dialog.UserAction.Cancel)
			{
				// The cursor is read from the dialog itself rather than from the index field,
				// which Update refreshes only while the main dialog is active.
				int index = mainOptionsDlg.Selected;

				switch(MainOptions.Instance[index].Name)
				{
					case "New Game":
						Next = GetState(typeof(PlayState));
						complete = true;
						break;

					case "Resume Last":
						// The play state is fetched from the substates list first, so ResumeLast
						// acts on the instance that TheGame switches to.
						Next = GetState(typeof(PlayState));
						(Next as PlayState).ResumeLast();
						complete = true;
						break;

					case "Controls":
						mainOptionsDlg.Hide();
						controlsDlg.Show();
						break;

					case "Thank-You Note":
						mainOptionsDlg.Hide();
						thankYouDlg.Show();
						break;

					case "Accomplishments":
						mainOptionsDlg.Hide();
						awardsDlg.Show();
						break;

					case "Quit":
						// The current option values are stored for this player before the Quit
						// option is selected, so the save happens before whatever that selection
						// triggers.
						OptionsSave options = new OptionsSave();
						options.difficulty = (Options.Difficulty)MainOptions.Instance["Difficulty"].Value;
						options.sound = (Options.LevelSwitch)MainOptions.Instance["Sound"].Value;
						options.music = (Options.LevelSwitch)MainOptions.Instance["Music"].Value;
						StorageProxy.SaveOptions(options, PlayerTagName);
						MainOptions.Instance["Quit"].Select();
						break;
					
					case "Unlock Full Game":
						BuyGame();
						break;
				}
			}
			else
			{
				// Re-showing the main dialog keeps the menu on screen after a cancel.
				mainOptionsDlg.Show();
			}
		}


        /// <summary>
        /// This shows the marketplace ;D
        /// </summary>
        private void BuyGame()
        {
            try
            {
                // An empty controller slot gives null, and the sign-in guide with one pane is
                // opened before the marketplace.
                SignedInGamer g = Gamer.SignedInGamers[controllingPlayer];

                if (g == null)
                {
                    Guide.ShowSignIn(1, true);
                }

                Guide.ShowMarketplace(controllingPlayer);
			}
            catch
			{
				errorDlg.Show();
				mainOptionsDlg.Hide();
			}
		}


		public override void UnloadContent()
		{
			// The track is stopped before the song is disposed, and the content manager unload
			// releases the assets loaded in LoadContent.
			SoundProxy.StopTrack();
			introSong.Dispose();
			content.Unload();
			spriteBatch.Dispose();
		}

		public override void Update(GameTime gameTime)
		{
			// Exactly one dialog is updated per frame, checked in this order, so only the dialog
			// on screen reads input.
			if(mainOptionsDlg.IsActive)
			{
				mainOptionsDlg.Update(gameTime);
				index = mainOptionsDlg.Selected;
			}
			else if(controlsDlg.IsActive)
			{
				controlsDlg.Update(gameTime);
			}
			else if(thankYouDlg.IsActive)
			{
				thankYouDlg.Update(gameTime);
			}
			else if(awardsDlg.IsActive)
			{
				awardsDlg.Update(gameTime);
			}
            else if (errorDlg.IsActive)
            {
                errorDlg.Update(gameTime);
            }
		}

		public override void Draw(GameTime gameTime)
		{
			// The background is drawn every frame beneath whichever dialog is active.
			spriteBatch.Begin();
			spriteBatch.Draw(background, backgroundOffset, Color.White);
			spriteBatch.End();

			if(mainOptionsDlg.IsActive)
			{
				mainOptionsDlg.Draw();
			}
			else if(controlsDlg.IsActive)
			{
				controlsDlg.Draw();
			}
			else if(thankYouDlg.IsActive)
			{
				thankYouDlg.Draw();
			}
			else if(awardsDlg.IsActive)
			{
				awardsDlg.Draw();
			}
            else if (errorDlg.IsActive)
            {
                errorDlg.Draw();
            }
		}

		/// <summary>
		/// Gets the state of the main app given the type
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		IGameState GetState(Type type)
		{
			// The last substate whose type matches exactly is returned, and null is returned when
			// none matches.
			IGameState state = null;

			foreach(IGameState gameState in  substates)
			{
				if(gameState.GetType() == type)
				{
					state = gameState;
				}
			}

			return state;
		}
	}
}
