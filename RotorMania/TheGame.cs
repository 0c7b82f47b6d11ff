using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace RotorMania
{
	public class TheGame : Microsoft.Xna.Framework.Game
	{
		//required for device manipulation
		private GraphicsDeviceManager graphics;

		//used to keep track of the current state
		private IGameState gameState;

		/// <summary>
		/// Modes are tried in this order; the first one the adapter supports in full screen is
		/// used.
		/// </summary>
		private static readonly VideoMode[] Modes = 
		{
			//change these two resolutions to your screen resolution
			//in order to force the program to start up with your resolution
			new VideoMode(1920, 1080),

            //note that making an Xbox game that doesn't support any of the Xbox resolutions
            //is a lot harder (because you have to ensure all foreground text/image elements
            //are within a nice comfortable rectangle)
            new VideoMode(1280, 720)
		};


		/// <summary>
		/// Current user
		/// </summary>
		private String player = String.Empty;

		public TheGame()
		{
			//create the device (by the game class)
			graphics = new GraphicsDeviceManager(this);
			graphics.PreparingDeviceSettings += graphics_PreparingDeviceSettings;

			// This runs in the constructor, before the device exists; if no mode fits, the game
			// exits.
			InitVideo();

			//set the content directory
			Content.RootDirectory = "Content";

            //used to display gamer services such as Guide.ShowMarketplace (for the trial to full game upgrade)
			Components.Add(new GamerServicesComponent(this));

			//create storageproxy event (OR create an event on Startup
			//that checks if the storage system is initialized (BEST BUT NOT POSSIBLE
			//without redesigning StorageProxy!)
			StorageProxy.InitializedEvent += storageProxy_Intialized;

		}


		/// <summary>
		/// Initializes the Video driver (according to the specification)
		/// </summary>
		private void InitVideo()
		{
			bool result = false;
			int index = 0;

			while (!result && index < Modes.Length)
			{
				VideoMode current = Modes[index++];
				result = InitGraphicsMode(current.width, current.height, true);
			}

			//if the device initialization failed, shutdown
			if (!result)
			{
				Exit();
			}
		}

		private void graphics_PreparingDeviceSettings(Object sender,
			PreparingDeviceSettingsEventArgs e)
		{
			DisplayModeCollection modes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;  //check what fullscreen resolutions are even allowed
			foreach (DisplayMode mode in modes)
			{
				if (mode.Width == 1920 && mode.Height == 1080)
				{
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferFormat = mode.Format;
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferHeight = mode.Height;
					e.GraphicsDeviceInformation.PresentationParameters.BackBufferWidth = mode.Width;
					e.GraphicsDeviceInformation.PresentationParameters.FullScreenRefreshRateInHz = mode.RefreshRate;
					e.GraphicsDeviceInformation.PresentationParameters.IsFullScreen = true;
				}
			}
		}


		/// <summary>
		/// Allows the game to perform any initialization it needs to before starting to run.
		/// This is where it can query for any required services and load any non-graphic
		/// related content.  Calling base.Initialize will enumerate through any components
		/// and initialize them as well.
		/// </summary>
		protected override void Initialize()
		{
			//create the states
			IGameState state = new PlayState(graphics, Content, null, null);
			IGameState menu = new MenuState(graphics, Content);
			// The play state returns to the menu both forwards and backwards.
			state.Previous = menu;
			state.Next = menu;
			menu.Add(state);

			IGameState intro = new IntroState(graphics, Content, null, menu);
			// The start-up chain runs logo, intro, menu, then play.
			LogoState logo = new LogoState(graphics, Content, null, intro);

			//set the current state
			gameState = logo;

			//forces the quit menu item to exit the game
			MainOptions.Instance["Quit"].Value = new QuitTrigger(this);

			base.Initialize();
		}

		/// <summary>
		/// Sets the resolution
		/// </summary>
		/// <param name="iWidth"></param>
		/// <param name="iHeight"></param>
		/// <param name="bFullScreen"></param>
		/// <returns></returns>
		private bool InitGraphicsMode(int iWidth, int iHeight, bool bFullScreen)
		{
			if (!bFullScreen)
			{
				// A windowed mode must fit inside the current desktop resolution.
				if ((iWidth <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width)
				&& (iHeight <= GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height))
				{
					graphics.PreferredBackBufferWidth = iWidth;
					graphics.PreferredBackBufferHeight = iHeight;
					graphics.IsFullScreen = bFullScreen;
					graphics.ApplyChanges();
					return (true);
				}
			}
			else
			{
				// If we are using full screen mode, we should check to make sure that the display
				// adapter can handle the video mode we are trying to set.  To do this, we will
				// iterate thorugh the display modes supported by the adapter and check them against
				// the mode we want to set.
				foreach (DisplayMode dm in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
				{
					// Check the width and height of each mode against the passed values
					if ((dm.Width == iWidth) && (dm.Height == iHeight))
					{
						// The mode is supported, so set the buffer formats, apply changes and return
						graphics.PreferredBackBufferWidth = iWidth;
						graphics.PreferredBackBufferHeight = iHeight;
						graphics.IsFullScreen = bFullScreen;
						graphics.ApplyChanges();
						return (true);
					}
				}
			}
			return (false);
		}

		/// <summary>
		/// LoadContent will be called once per game and is the place to load
		/// all of your content.
		/// </summary>
		protected override void LoadContent()
		{
			gameState.LoadContent();
		}


		public void storageProxy_Intialized()
		{
			// The state resumes once a storage device is chosen.
			this.gameState.IsSuspended = false;
		}


		/// <summary>
		/// UnloadContent will be called once per game and is the place to unload
		/// all content.
		/// </summary>
		protected override void UnloadContent() { }


		/// <summary>
		/// Allows the game to run logic such as updating the world,
		/// checking for collisions, gathering input, and playing audio.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Update(GameTime gameTime)
		{
			//make sure the storage object is initialized
			if (!StorageProxy.Initialized)
			{
				StorageProxy.Initialize();
			}

			//used to suspend the current app when the user takes their attention
			//away from the game window
			gameState.IsSuspended = !this.IsActive;

			//update the state of the game
			gameState.Update(gameTime);

			//if the state is complete, 
			//deallocate memory and move to the next state
			if (gameState.IsComplete)
			{
				gameState.UnloadContent();
				gameState = gameState.Next;
				// Switching states unloads the old one before the next one loads.
				gameState.LoadContent();
			}

            //Update trial features
            this.CheckTrial();

			base.Update(gameTime);
		}


        private void CheckTrial()
        {
			if (Guide.IsTrialMode)
            {
                MainOptions.Instance["Accomplishments"].Enabled = false;
                MainOptions.Instance["Difficulty"].Enabled = false;
            }
            else if(!MainOptions.Instance["Difficulty"].Enabled)
            {
                MainOptions.Instance["Accomplishments"].Enabled = true;
                MainOptions.Instance["Difficulty"].Enabled = true;
            }

            //Show/hide appropriate menu options
            MainOptions.Instance["Thank-You Note"].Visible = !Guide.IsTrialMode;
            // This option is shown and hidden every frame, but OptionsDialog.Update hides it
            // again.
            MainOptions.Instance["Unlock Full Game"].Visible = Guide.IsTrialMode;
            MainOptions.Instance["Resume Last"].Enabled = !Guide.IsTrialMode;
        }


		/// <summary>
		/// This is called when the game should draw itself.
		/// </summary>
		/// <param name="gameTime">Provides a snapshot of timing values.</param>
		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.Black);
			gameState.Draw(gameTime);
			base.Draw(gameTime);
		}

		private sealed class QuitTrigger : IOptionTrigger
        {
            private readonly Microsoft.Xna.Framework.Game parent;

            public QuitTrigger(Microsoft.Xna.Framework.Game parent)
            {
                this.parent = parent;
            }

            public void OnSelect()
            {
                this.parent.Exit();
            }
        }


		/// <summary>
		/// Defines a simple video mode class to be utilized during initialization
		/// </summary>
		private sealed class VideoMode
		{
			/// <summary>
			/// Video driver's width
			/// </summary>
			public int width;

			/// <summary>
			/// Video driver's height
			/// </summary>
			public int height;


			/// <summary>
			/// .ctor
			/// </summary>
			/// <param name="width">Driver width (as an int)</param>
			/// <param name="height">Driver height (as an int)</param>
			public VideoMode(int width, int height)
			{
				this.width = width;
				this.height = height;
			}
		}
	}
}
