/*
 * Runs one puzzle session from shuffle to high scores. LoadContent starts the music, builds the
 * room, rotor and dialogs, and can replace the new game with a saved one. Update advances the
 * stage machine Shuffle, Play, Ended, Hiscores, EoG: it steps the current animated move and sends
 * input either to the one active dialog or to the game controls. Draw renders the scene, the
 * pointer or the solved-puzzle effect, the info panel and any active dialog; DrawBling also moves
 * the stage from Ended to Hiscores, which Update acts on in the next frame. The currentMove field
 * is shared by every input path, and a new move starts only when it is null or complete.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using RotorMania;

namespace RotorMania
{
	/// <summary>
	/// Implements IMediaListener so SoundProxy can call OnTrackStopped when a background track
	/// ends.
	/// </summary>
	class PlayState : BaseState, SoundProxy.IMediaListener 
	{
		//Table of background tracks names
		private static readonly string[] Tracks = { "track01", "track02", "track03" };
		/// <summary>
		/// Stages are passed in declaration order: Shuffle until shuffleCount reaches zero, Play
		/// until the rotor is uniform, Ended while the rays grow, Hiscores for the single Update
		/// that opens the awards, and EoG after that.
		/// </summary>
		private enum Stage { Shuffle, Play, Ended, Hiscores, EoG };

		//Game world elements
		private DefaultGameObject god;
		private DefaultGameObject lotus;
		/// <summary>
		/// Six picture frames placed around the room at equal angular steps, textured ws01 to ws06.
		/// </summary>
		private readonly DefaultGameObject[] wallScrolls = new DefaultGameObject[6];
		private DefaultGameObject space;
		private DefaultGameObject skirting;
		private DefaultGameObject wallUpper;
		private DefaultGameObject wallRing;
		private DefaultGameObject floor;
		private DefaultGameObject pointer;
		private DefaultGameObject baseCap;
		private DefaultGameObject topCap;

		//Dialog UI elements
		private OptionsDialog gameOptionsDlg;
		private AwardsDialog awardsDlg;
		private BasicDialog controlsDlg;

		//Temporal states of the input
		private KeyboardState previousKeyboardState;
		private GamePadState previousGamePadState;

		//The move being played
		private IMove currentMove;
		//The complexity of the puzzle
		private int shuffleCount;
		//Flag that signals the end of play
		private bool gameOver;
		//The actual rotor being manipulated
		private Rotor rotor;
		
		//The stages of the current game
		private Stage stage;
		//Image that is drawn when the puzzle is solved
		private Texture2D emark;
		//Image that is drawn over the blinging phase of the scene
		private Texture2D rays;

		//The rays animation scale constants
		private static float RaysScaleMax = 2;
		/// <summary>
		/// Static, so the value is shared by all instances; LoadContent resets raysScale to 1, and
		/// each drawn frame of DrawBling adds this step, giving about ten frames from 1 up to
		/// RaysScaleMax.
		/// </summary>
		private static float raysScaleStep = 0.1f;
		private static float raysScale = 1;
		
		//The information panel data
		private Texture2D infoPanel;
		private Vector2 infoPanelPosition;
		private SpriteFont defaultFont;

		//The amount of moves performed by the user
		private int movesCount;
		//The pause resume flag
		private bool resume;
		
		//The clock
		private readonly StopWatch stopWatch = new StopWatch();
		/// <summary>
		/// Degrees of camera yaw applied for each frame that a rotate input is held.
		/// </summary>
		private float cameraAngleIncrement = 2;
		/// <summary>
		/// Time of the last pointer step, used to throttle held up/down input to one step per
		/// Constants.RepeatRate ticks.
		/// </summary>
		private DateTime lastMoved = DateTime.Now;
		//Collection of stickers associated to the ads of the color puzzle
		private readonly Dictionary<string, Texture2D> stickers = new Dictionary<string, Texture2D>();
		
		//The tracks in the queue
		private Song song;
		//The index of the next song to play
		private int songIndex = 0;
		/// <summary>
		/// Songs already loaded, keyed by their index into Tracks, so each track is loaded once and
		/// all of them are disposed in UnloadContent.
		/// </summary>
		private Dictionary<int, Song> songs = new Dictionary<int, Song>();
		
		private readonly Scene scene = new Scene();
		private SpriteBatch spriteBatch;

		/// <summary>
		/// Shuffles the track order once for the whole process, so the order changes between runs
		/// but every instance then cycles through the same order.
		/// </summary>
		static PlayState()
		{
			Util.Shuffle(Tracks);
		}

		/// <summary>
		/// Sets the device vertex format to position, normal and texture, which the meshes drawn
		/// here are assumed to use.
		/// </summary>
		public PlayState(GraphicsDeviceManager graphics, ContentManager content, IGameState previous, IGameState next)
			: base(graphics, content, previous, next)
		{
			spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
			graphics.GraphicsDevice.VertexDeclaration = new VertexDeclaration(
				graphics.GraphicsDevice, VertexPositionNormalTexture.VertexElements);
		}

		/// <summary>
		/// Maps the Difficulty option to a presence mode: Med and Hard have their own modes, and
		/// every other value falls back to DifficultyEasy.
		/// </summary>
		public override GamerPresenceMode PresenceMode
		{
			get 
			{
				GamerPresenceMode holder = GamerPresenceMode.DifficultyEasy;

				Options.Difficulty difficulty = (Options.Difficulty) MainOptions.Instance["Difficulty"].Value;
				switch (difficulty)
				{
					case Options.Difficulty.Med:
						holder = GamerPresenceMode.DifficultyMedium;
						break;
					
					case Options.Difficulty.Hard:
						holder = GamerPresenceMode.DifficultyHard;
						break;
				}

				return holder;
			}
		}

		/// <summary>
		/// Becomes true after the awards dialog closes or the player picks Exit to Main.
		/// </summary>
		public override bool IsComplete
		{
			get
			{
				return gameOver;
			}
		}

		/// <summary>
		/// Resets all per-game state before loading assets. Repeat is turned off so a finished
		/// track stops and raises OnTrackStopped; other listeners are removed first so only this
		/// state reacts.
		/// </summary>
		public override void LoadContent()
		{
			SoundProxy.RepeatTrack(false);
			song = GetRandomTrack();
			SoundProxy.PlayTrack(song);
			SoundProxy.RemoveTrackListeners();
			SoundProxy.AddTrackListener(this);

			currentMove = null;

			stopWatch.Reset();
			movesCount = 0;
			MovesFactory.Reset();
			gameOver = false;

			// Uses the numeric value of the Difficulty enum directly as the number of random
			// shuffle moves, so a higher value starts from a more scrambled puzzle.
			shuffleCount = (int)MainOptions.Instance["Difficulty"].Value;
			stage = Stage.Shuffle;
			raysScale = 1;

			camera.Reset(graphics);
			camera.Distance = -300f;
			camera.Elevation = 0f;
			camera.LookAt = new Vector3(0, 60, 0);

			rays = content.Load<Texture2D>(@"Textures\rays");
			emark = content.Load<Texture2D>(@"Textures\e-mark");
			
			pointer = new DefaultGameObject(content.Load<Model>(@"Meshes\pointer"));
			pointer.texture = content.Load<Texture2D>(@"Textures\pointer");
			pointer.color = Color.White;
			pointer.orientation.X = -MathHelper.PiOver2;
			// Places the pointer just outside the plate radius so it is not hidden inside the
			// rotor.
			pointer.position.Z = Constants.Radius+1.5f;

		    gameOptionsDlg = new OptionsDialog(new GameOptions(), graphics, "optionsdlg");
			gameOptionsDlg.Load(content);
			gameOptionsDlg.ClosedEvent += gameOptionsDlg_ClosedEvent;
			
			awardsDlg = new AwardsDialog(graphics);
			awardsDlg.Load(content);
			awardsDlg.ClosedEvent += awardsDlg_ClosedEvent;

			controlsDlg = new BasicDialog(graphics, "controlsdlg");
			controlsDlg.Load(content);
			controlsDlg.ClosedEvent += controlsDlg_ClosedEvent;

			space = new DefaultGameObject(content.Load<Model>(@"Meshes\wall-lower"));
			space.color = new Color(255, 255, 169);
			space.scale = 2f;
			space.orientation.X = -MathHelper.PiOver2;
			space.position.Y += 600f;
			scene.AddGameObject(space);

			wallRing = new DefaultGameObject(content.Load<Model>(@"Meshes\ring"));
			wallRing.color = Color.Beige;
			wallRing.scale = 2f;
			wallRing.orientation.X = -MathHelper.PiOver2;
			wallRing.position.Y += 812f;

			floor = new DefaultGameObject(content.Load<Model>(@"Meshes\floor"));
			floor.color = Color.Beige;
			floor.texture = content.Load<Texture2D>(@"Textures\floor");
			floor.scale = 2f;
			floor.orientation.X = -MathHelper.PiOver2;
			floor.position.Y += 605f;

			wallUpper = new DefaultGameObject(content.Load<Model>(@"Meshes\wall-upper"));
			wallUpper.color = new Color(217, 136, 28);
			wallUpper.scale = 2f;
			wallUpper.orientation.X = -MathHelper.PiOver2;
			wallUpper.position.Y += 813f;

			skirting = new DefaultGameObject(content.Load<Model>(@"Meshes\skirting"));
			skirting.color = Color.Beige;
			skirting.scale = 2f;
			skirting.orientation.X = -MathHelper.PiOver2;
			skirting.position.Y += 600f;

			Model frame = content.Load<Model>(@"Meshes\picture-frame");
			for (int i = 0; i < wallScrolls.Length; i++)
			{
				wallScrolls[i] = new DefaultGameObject(frame);
				wallScrolls[i].texture = content.Load<Texture2D>(string.Format(@"Textures\ws0{0}", i+1));
				wallScrolls[i].position.Z = -415;
				wallScrolls[i].position.Y = -50;
				// Gives frame i a yaw of i times 60 degrees, so indices 0 to 5 cover 0, 60, 120,
				// 180, 240 and 300 degrees around the room.
				wallScrolls[i].rotation.Y = (float) (Math.PI/3)*i;
				wallScrolls[i].orientation.X = -MathHelper.PiOver2;
				wallScrolls[i].scale = 2.5F;
			}

			god = new DefaultGameObject(content.Load<Model>(@"Meshes\god"));
			god.texture = content.Load<Texture2D>(@"Textures\god-texture");
			god.color = Color.Ivory;
			god.scale = 0.28f;
			god.position.Y = 85;
			god.orientation.X = -MathHelper.PiOver2;
			scene.AddGameObject(god);

			lotus = new DefaultGameObject(content.Load<Model>(@"Meshes\lotus"));
			lotus.color = Color.Pink;
			lotus.position.Z = 16;
			lotus.scale = 1.5f;
			lotus.position.Y = 125;
			lotus.orientation.X = -MathHelper.PiOver2;
			lotus.position.X = -27;
			scene.AddGameObject(lotus);

			
			Color ringColor = new Color(70, 10, 5);

			topCap = new DefaultGameObject(content.Load<Model>(@"Meshes\cap-t"));
			topCap.position.Y = 87;
			topCap.color = ringColor;

			baseCap = new DefaultGameObject(content.Load<Model>(@"Meshes\cap-b"));
			baseCap.color = ringColor;
			
			// Each plate is created with its index, and this array becomes the rotor's plate
			// stack.
			Plate[] plates = new Plate[Constants.MaxPlates];
			for (int i = 0; i < Constants.MaxPlates; i++)
			{
				plates[i] = new Plate(content, i);
			}

			infoPanel = content.Load<Texture2D>(@"Textures\infodlg");
			// Anchors the panel's bottom-right corner to the title-safe area so it stays visible
			// on TV screens.
			infoPanelPosition = new Vector2(
				graphics.GraphicsDevice.Viewport.TitleSafeArea.Right - infoPanel.Width,
				graphics.GraphicsDevice.Viewport.TitleSafeArea.Bottom - infoPanel.Height);

			defaultFont = content.Load<SpriteFont>(@"Fonts\Small");
			scene.Camera = camera;

			// DrawInfoPanel looks up slot descriptions in this dictionary, so every description a
			// slot can carry must be listed in Constants.Descriptions, or the lookup throws
			// KeyNotFoundException.
			foreach (string description in Constants.Descriptions)
			{
				stickers[description] = content.Load<Texture2D>(string.Format(@"Textures\{0}", description));
			}
			
			// A saved rotor can replace this one in Resume. The flag is cleared afterwards, so the
			// next LoadContent starts a new game unless ResumeLast is called again.
			rotor = new Rotor(plates);
			if (resume) 
			{
				Resume();
			}
			resume = false;
		}

		/// <summary>
		/// Closing the awards saves awards and high scores under the player tag, then sets gameOver
		/// so IsComplete reports true to the state manager.
		/// </summary>
		void awardsDlg_ClosedEvent(Dialog.UserAction action)
		{
			awardsDlg.Hide();
			StorageProxy.SaveAwards(Awards.Instance, BaseState.PlayerTagName); 
			StorageProxy.SaveHiscore(HiScore.Instance, BaseState.PlayerTagName);
			gameOver = true;
		}

		/// <summary>
		/// If no save is found, the freshly shuffled game continues. Otherwise shuffling is
		/// skipped, the saved difficulty is written back into the shared option so scoring and the
		/// panel use it, and play resumes with the saved move count and clock.
		/// </summary>
		void Resume()
		{
			GameSave save = StorageProxy.LoadGame(BaseState.PlayerTagName, content);
			if (save != null)
			{
				shuffleCount = 0;
				rotor = save.rotor;
				movesCount = save.moves;
				MainOptions.Instance["Difficulty"].Value = save.difficulty;
				stopWatch.Ticks = save.ticks;
				stage = Stage.Play;
			}
		}

		/// <summary>
		/// Leaving the controls screen returns to the options dialog rather than to the game.
		/// </summary>
		void controlsDlg_ClosedEvent(Dialog.UserAction action)
		{
			controlsDlg.Hide();
			gameOptionsDlg.Show();
		}

		/// <summary>
		/// Dispatches on the option name, so these strings must match the names defined by
		/// GameOptions. Resume only deactivates the dialog, which lets Update send input to the
		/// game again.
		/// </summary>
		void gameOptionsDlg_ClosedEvent(Dialog.UserAction action)
		{
			Option opt = gameOptionsDlg.Options[gameOptionsDlg.Selected];

			if (opt.Name == "Resume")
			{
				gameOptionsDlg.IsActive = false;
			}
			else if (opt.Name == "Controls")
			{
				gameOptionsDlg.Hide();
				controlsDlg.Show();
			}
			else if (opt.Name == "Exit to Main")
			{
				gameOptionsDlg.IsActive = false;
				// Sets the following state to the previous one so completing this state returns to
				// the screen that opened it.
				next = previous;
				gameOver = true;

				// Only a game in progress is saved; a puzzle that is still shuffling or already
				// solved is not written.
				if (stage == Stage.Play)
				{
					GameSave save = new GameSave();
					save.rotor = rotor;
					save.moves = movesCount;
					save.difficulty = (Options.Difficulty) MainOptions.Instance["Difficulty"].Value;
					save.ticks = stopWatch.Ticks;
					StorageProxy.SaveGame(save, BaseState.PlayerTagName);
				}
			}
		}

		/// <summary>
		/// Order matters: the clock state is settled first, then the stage, the move animation, the
		/// shuffle or play logic, and input last, so input sees the move state of this frame.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			// Pause the StopWatch if the game is interrupted or it is marked as blinging.
			stopWatch.Pause((stage == Stage.Play && !IsSuspended && !gameOptionsDlg.IsActive && !controlsDlg.IsActive)==false);

			// Fade out the soundtrack once the play is over
			if ((stage == Stage.Shuffle || stage == Stage.Play) == false)
			{
				// Fades the music once the puzzle is solved; OnTrackStopped will not start another
				// track outside Play.
				SoundProxy.FadeTrack();
			}
			
			// The stage check before the update lets you see the final state of the puzzle
			if (stage == Stage.Hiscores) ActivateScores();

			// Process the animations
			if (currentMove != null && currentMove.IsComplete == false) currentMove.Apply(rotor);
			// Chained moves run one after another: when a move finishes and its Next is still
			// pending, Next becomes the current move and is applied from the next frame on.
			if (currentMove != null && currentMove.IsComplete && currentMove.Next != null && currentMove.Next.IsComplete == false) currentMove = currentMove.Next; // A move that spins the rotor as well as composing multiples moves.
			
			// Shuffling the puzzle or letting the player to play
			if (shuffleCount > 0) // if still in shuffle mode
			{
				// Starts one random move each time the previous one finishes. With shuffleCount 3,
				// three moves are created; on the frame after the third is created the count is 0,
				// so the else branch switches to Play while that move may still be animating, and
				// player moves stay blocked until it completes.
				if (currentMove == null || currentMove.IsComplete) // wait for the current move to finish to process the next iteration
				{
					currentMove = MovesFactory.Create(rotor, MovesFactory.NextSilo);
					shuffleCount--;
				}
			}
			else // if in play mode
			{
				if (stage == Stage.Shuffle) // move from shuffle mode to play mode
				{
					stage = Stage.Play;
					stopWatch.Start();
				}
				// Runs on every frame while the last move is complete, but the stage check inside
				// makes the solve trigger only once.
				if (currentMove != null && currentMove.IsComplete) CheckEndOfGame(); // Do not allow to end the game unless in play mode
			}

			// Determine what to update in [Dialog -> Awards+Options -> Game]
			if (gameOptionsDlg.IsActive) // If in dialog or awards
			{
				gameOptionsDlg.Update(gameTime);
			}
			else if (controlsDlg.IsActive)
			{
				controlsDlg.Update(gameTime);
			}
			else if (awardsDlg.IsActive)
			{
				awardsDlg.Update(gameTime);
			}
			else
			{
				// Only update inputs on game mode
				ProcessXBoxInputs();
				ProcessPCInputs();
			}
		}

		/// <summary>
		/// Runs only after a move has completed, so the rotor is tested in a settled position; the
		/// gong plays once because the stage leaves Play.
		/// </summary>
		void CheckEndOfGame()
		{
			if (rotor.IsUniform && stage == Stage.Play)
			{
				stage = Stage.Ended;
				SoundProxy.PlaySound("gong");
			}
		}

		/// <summary>
		/// Runs once, because it ends by moving the stage to EoG. The entry is passed by ref so
		/// SetScore can update it before Awards uses its difficulty.
		/// </summary>
		private void ActivateScores()
		{
			awardsDlg.Show();
			
			// Save new Hi Score
			HiScore.Entry newEntry = new HiScore.Entry();
			newEntry.IsNew = true;
			newEntry.moves = movesCount;
			newEntry.ticks = stopWatch.Ticks;
			newEntry.difficulty = (Options.Difficulty) MainOptions.Instance["Difficulty"].Value;
			HiScore.Instance.SetScore(ref newEntry);
			Awards.Instance.Apply(newEntry.difficulty);
			
			stage = Stage.EoG;
		}
		private void ChangeCameraYAngle(float degrees)
		{
			// Wraps the yaw with the remainder operator so its magnitude stays under 360; in C#
			// the result keeps the sign of the left operand.
			camera.Angle = (camera.Angle + degrees) % 360;
		}

		private void ChangeCameraXAngle(float degrees)
		{
		}

		private void ZoomIn()
		{
			// The camera starts at a distance of -300, so adding moves the camera toward the
			// target; the clamp keeps the zoom inside the configured range.
			camera.Distance += 6f;
			camera.Distance = MathHelper.Clamp(camera.Distance, Constants.CameraMinZoom, Constants.CameraMaxZoom);
		}

		private void ZoomOut()
		{
			camera.Distance -= 6f;
			camera.Distance = MathHelper.Clamp(camera.Distance, Constants.CameraMinZoom, Constants.CameraMaxZoom);
		}

		/// <summary>
		/// Moves up one plate only when no move is animating and at least RepeatRate ticks (100 ns
		/// units of DateTime) have passed. The selected slot index is the clamped height divided by
		/// VerticalStep and truncated, the same formula GetCurrentPlate uses.
		/// </summary>
		private void MovePointerUp()
		{
			if (currentMove == null || currentMove.IsComplete)
			{
				if (DateTime.Now.Ticks - lastMoved.Ticks > Constants.RepeatRate)
				{
					SoundProxy.PlaySound("select");
					float nextPosition = pointer.position.Y + Constants.VerticalStep;
					pointer.position.Y = MathHelper.Clamp(nextPosition, Constants.MinPointerPos, Constants.MaxPointerPos);
					lastMoved = DateTime.Now;

					rotor.SelectedSilo.SelectedIndex = (int)(pointer.position.Y / Constants.VerticalStep);
				}
			}
		}

		/// <summary>
		/// Turns the camera yaw, shifted by half a turn, into a column index. For example, with six
		/// colours and 60-degree sectors, an angle of 10 gives 190 / 60 = 3.17, which rounds to 3.
		/// A value that rounds up to MaxColors wraps to column 0.
		/// </summary>
		private void AdjustPointer()
		{
			if (currentMove == null || currentMove.IsComplete)
			{
				int nextPosition = (int)Math.Round(((camera.Angle + 180) % 360) / (360 / Constants.MaxColors));
				nextPosition = nextPosition == Constants.MaxColors ? 0 : nextPosition;
				// Recovers the current column from the pointer's own rotation, so the pointer mesh
				// holds the selection state.
				int prevPosition = (int) Math.Round(pointer.rotation.Y/(2*Math.PI/Constants.MaxColors));
				if (nextPosition != prevPosition)
				{
					SoundProxy.PlaySound("select");
					pointer.rotation.Y = nextPosition * MathHelper.TwoPi / Constants.MaxColors;
					// The slot index is carried from the old silo to the new one, so the pointer
					// stays on the same plate height when the column changes.
					int currentIndex = rotor.silos[prevPosition].SelectedIndex;
					rotor.silos[prevPosition].IsSelected = false;
					rotor.silos[nextPosition].IsSelected = true;
					rotor.silos[nextPosition].SelectedIndex = currentIndex;
				}
			}
		}

		private void MovePointerDown()
		{
			if (currentMove == null || currentMove.IsComplete)
			{
				if (DateTime.Now.Ticks - lastMoved.Ticks > Constants.RepeatRate)
				{
					SoundProxy.PlaySound("select");
					float nextPosition = pointer.position.Y - Constants.VerticalStep;
					pointer.position.Y = MathHelper.Clamp(nextPosition, Constants.MinPointerPos, Constants.MaxPointerPos);
					lastMoved = DateTime.Now;

					rotor.SelectedSilo.SelectedIndex = (int)(pointer.position.Y / Constants.VerticalStep);
				}
			}
		}
		
		/// <summary>
		/// A single else-if chain, so only one keyboard action happens per frame. Shift with an
		/// arrow moves the camera or the pointer; plain Left/Right rotate repeatedly while held,
		/// but only when no move is animating; plain Up/Down slide only on a fresh press. The Shift
		/// checks come first, so Shift+Up never slides.
		/// </summary>
		protected virtual void ProcessPCInputs()
		{
			KeyboardState state = Keyboard.GetState();
			if (state.IsKeyDown(Keys.Left) && (state.IsKeyDown(Keys.RightShift) || state.IsKeyDown(Keys.LeftShift)))
			{
				ChangeCameraYAngle(-cameraAngleIncrement);
				AdjustPointer();
			}
			else if (state.IsKeyDown(Keys.Right) && (state.IsKeyDown(Keys.RightShift) || state.IsKeyDown(Keys.LeftShift)))
			{
				ChangeCameraYAngle(cameraAngleIncrement);
				AdjustPointer();
			}
			else if (state.IsKeyDown(Keys.Q))
			{
				gameOptionsDlg.Show();
			}
			else if (state.IsKeyDown(Keys.Up) && (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift)))
			{
				MovePointerUp();
			}
			else if (state.IsKeyDown(Keys.Down) && (state.IsKeyDown(Keys.LeftShift) || state.IsKeyDown(Keys.RightShift)))
			{
				MovePointerDown();
			}
			else if (state.IsKeyDown(Keys.Left) && state.IsKeyUp(Keys.LeftShift) && state.IsKeyUp(Keys.RightShift))
			{
				RotatePlateLeft();
			}
			else if (state.IsKeyDown(Keys.Right) && state.IsKeyUp(Keys.LeftShift) && state.IsKeyUp(Keys.RightShift))
			{
				RotatePlateRight();
			}
			else if (Util.SinglePress(Keys.Down, state, previousKeyboardState))  // Slide Down
			{
				SlideDown();
			}
			else if (Util.SinglePress(Keys.Up, state, previousKeyboardState)) // Slide Up
			{
				SlideUp();
			}
			else if (state.IsKeyDown(Keys.Enter) && previousKeyboardState.IsKeyUp(Keys.Enter))
			{
			}
			else if (state.IsKeyDown(Keys.Escape) && previousKeyboardState.IsKeyUp(Keys.Escape))
			{
			}
			else if (state.IsKeyDown(Keys.Tab) && previousKeyboardState.IsKeyUp(Keys.Tab))
			{
			}
			else if (state.IsKeyDown(Keys.Space) && previousKeyboardState.IsKeyUp(Keys.Space))
			{
			}
			else if (state.IsKeyDown(Keys.LeftControl) && previousKeyboardState.IsKeyUp(Keys.LeftControl))
			{
			}
			else if (state.IsKeyDown(Keys.Delete) && previousKeyboardState.IsKeyUp(Keys.Delete))
			{
			}
			else if (state.IsKeyDown(Keys.LeftControl) && state.IsKeyDown(Keys.S) && previousKeyboardState.IsKeyUp(Keys.S))
			{
			}
			else if (state.IsKeyDown(Keys.LeftControl) && state.IsKeyDown(Keys.N) && previousKeyboardState.IsKeyUp(Keys.N))
			{
			}
			else if (state.IsKeyDown(Keys.RightControl) && state.IsKeyDown(Keys.S) && previousKeyboardState.IsKeyUp(Keys.S))
			{
			}
			else if (state.IsKeyDown(Keys.RightControl) && state.IsKeyDown(Keys.L) && previousKeyboardState.IsKeyUp(Keys.L))
			{
			}
			else if (state.IsKeyDown(Keys.OemMinus))
			{
				ZoomOut();
			}
			else if (state.IsKeyDown(Keys.OemPlus))
			{
				ZoomIn();
			}

			// Stored last so the next frame can detect fresh key presses.
			previousKeyboardState = state;
		}

		/// <summary>
		/// A slide is counted only when CanSlide allows it. A rotation is always counted, so the
		/// two kinds of move count differently.
		/// </summary>
		private void SlideUp()
		{
			if (stage == Stage.Play)
			{
				if (currentMove == null || currentMove.IsComplete)
				{
					// Slides the selected slot of the selected silo.
					Slide move = new SlideUp(rotor.SelectedSilo, rotor.SelectedSilo.SelectedIndex);
					if (move.CanSlide)
					{
						SoundProxy.PlaySound("rotate");
						currentMove = move;
						movesCount++;
					}
				}
			}
		}

		private void SlideDown()
		{
			if (stage == Stage.Play)
			{
				if (currentMove == null || currentMove.IsComplete)
				{
					Slide move = new SlideDown(rotor.SelectedSilo, rotor.SelectedSilo.SelectedIndex);
					if (move.CanSlide)
					{
						SoundProxy.PlaySound("rotate");
						currentMove = move;
						movesCount++;
					}
				}
			}
		}

		private void RotatePlateRight()
		{
			if (stage == Stage.Play)
			{
				if (currentMove == null || currentMove.IsComplete)
				{
					SoundProxy.PlaySound("slide");
					Rotation move = new Rotation();
					move.Target = GetCurrentPlate();
					// The sign of Increment sets the direction: positive here, negative in
					// RotatePlateLeft.
					move.Increment = Constants.RotationSpeedNormal;
					currentMove = move;
					movesCount++;
				}
			}
		}

		private void RotatePlateLeft()
		{
			if (stage == Stage.Play)
			{
				if (currentMove == null || currentMove.IsComplete)
				{
					SoundProxy.PlaySound("slide");
					Rotation move = new Rotation();
					move.Target = GetCurrentPlate();
					move.Increment = -Constants.RotationSpeedNormal;
					currentMove = move;
					movesCount++;
				}
			}
		}

		private Plate GetCurrentPlate()
		{
			// Truncates pointer height by VerticalStep, so the plate index matches the slot index
			// set in MovePointerUp and MovePointerDown.
			int plateIndex = (int)(pointer.position.Y / Constants.VerticalStep);
			return rotor.plates[plateIndex];
		}

		protected virtual void ProcessXBoxInputs()
		{
			// Reads the pad of controllingPlayer, which comes from BaseState.
			GamePadState state = GamePad.GetState(controllingPlayer);
			if (Util.SinglePress(Buttons.Start, state, previousGamePadState))
			{
				gameOptionsDlg.Show(); // Pause game -- Show options dialog
			}
			else if (Util.SinglePress(Buttons.A, state, previousGamePadState))
			{
			}
			else if (Util.SinglePress(Buttons.B, state, previousGamePadState))
			{
				gameOptionsDlg.Show();
			}

			// The D-pad zooms on every frame it is held, with no press detection.
			if (state.DPad.Up == ButtonState.Pressed)
			{
				ZoomIn();
			}
			if (state.DPad.Down == ButtonState.Pressed)
			{
				ZoomOut();
			}
			
			// The stick checks are separate if statements, so several can fire in one frame; the
			// first one to start a move sets currentMove, and the currentMove check in the others
			// then blocks them.
			if (state.ThumbSticks.Right.X < -Constants.Tolerance)
			{
				RotatePlateLeft();
			}
			else if (state.ThumbSticks.Right.X > Constants.Tolerance)
			{
				RotatePlateRight();
			}
			// Right thumbstick up/down
			if (state.ThumbSticks.Right.Y > Constants.Tolerance)
			{
				SlideUp();
			}
			else if (state.ThumbSticks.Right.Y < -Constants.Tolerance)
			{
				SlideDown();
			}
			// Left thumbstick left/right
			if (state.ThumbSticks.Left.X > Constants.Tolerance)
			{
				ChangeCameraYAngle(cameraAngleIncrement);
				AdjustPointer();
			}
			else if (state.ThumbSticks.Left.X < -Constants.Tolerance)
			{
				ChangeCameraYAngle(-cameraAngleIncrement);
				AdjustPointer();
			}
			// Left thumbstick up/down
			if (state.ThumbSticks.Left.Y > Constants.Tolerance)
			{
				MovePointerUp();
			}
			else if (state.ThumbSticks.Left.Y < -Constants.Tolerance)
			{
				MovePointerDown();
			}
			
			// Stored so SinglePress can compare against the previous frame.
			previousGamePadState = state;
		}

		#region General Methods
		#region Unload routines
		public override void UnloadContent()
		{
			// The track is stopped before the cached songs are disposed; content.Unload then
			// releases every asset loaded through this content manager.
			SoundProxy.StopTrack();
			foreach (Song song in songs.Values) song.Dispose();
			songs.Clear();
			content.Unload();
		}
		#endregion
		#region Draw routines
		/// <summary>
		/// Render states are set again each frame because the SpriteBatch passes of the previous
		/// frame change them. Opaque world and rotor are drawn before the pointer, which turns on
		/// blending, then the 2D overlays.
		/// </summary>
		public override void Draw(GameTime gameTime)
		{
			graphics.GraphicsDevice.RenderState.CullMode = CullMode.CullCounterClockwiseFace;
			graphics.GraphicsDevice.RenderState.AlphaBlendEnable = false;
			graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
			graphics.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
			graphics.GraphicsDevice.RenderState.AlphaTestEnable = false;
			
			DrawWorld();
			DrawRotor();
			
			if (stage == Stage.Play) DrawPointer();
			else if (stage == Stage.Ended) DrawBling();
			
			DrawInfoPanel();
			
			if (gameOptionsDlg.IsActive) gameOptionsDlg.Draw();
			else if (controlsDlg.IsActive) controlsDlg.Draw();
			else if (awardsDlg.IsActive) awardsDlg.Draw();
		}

		private void DrawBling()
		{
			if (raysScale < RaysScaleMax) // some opacity left
			{
				// Centres the effect on the screen projection of the middle slot of the selected
				// silo.
				Vector2 center = camera.Project(rotor.SelectedSilo.slots[(Constants.MaxPlates - 1)/2].obj.position);
				Rectangle r = new Rectangle(0, 0, (int) (rays.Width*raysScale), (int) (rays.Height*raysScale));
				Vector2 centered = center - new Vector2((rays.Width*raysScale)/2, (rays.Height*raysScale)/2);
				Vector2 emarkPosition = center - new Vector2(emark.Width/2, emark.Height/2);
				r.X = (int) centered.X;
				r.Y = (int) centered.Y;
				
				Color c = Color.White;
				// Fades as the rays grow: at scale 1.5, op is 0.25 and alpha is 255 - 63.75,
				// rounded to 191.
				float op = (raysScale - 1)/RaysScaleMax;
				c.A = (byte) Math.Round(255 - 255*op);

				spriteBatch.Begin(SpriteBlendMode.AlphaBlend);
				spriteBatch.Draw(rays, r, c);
				spriteBatch.Draw(emark, emarkPosition, Color.White);
				spriteBatch.End();

				raysScale += raysScaleStep;
			}
			else
			{
				// Drawing moves the stage on here, and Update then opens the awards in the next
				// frame.
				stage = Stage.Hiscores;
			}
		}

		private void DrawPointer()
		{
			// The pointer is hidden while a move animates, so it never points at a moving plate.
			if (currentMove == null || currentMove.IsComplete)
			{
				graphics.GraphicsDevice.RenderState.AlphaBlendEnable = true;
				graphics.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
				graphics.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
				graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
				// Depth writes are off so the see-through pointer blends over the plates without
				// hiding what is behind it.
				graphics.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
				
				GraphicsProxy.DrawGameObject(pointer, camera.ViewMatrix, camera.ProjectionMatrix);
			}
		}

		private void DrawWorld()
		{
			GraphicsProxy.DrawGameObject(space, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(wallRing, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(wallUpper, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(skirting, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(floor, camera.ViewMatrix, camera.ProjectionMatrix);

			for (int i = 0; i < wallScrolls.Length; i++)
			{
				GraphicsProxy.DrawGameObject(wallScrolls[i], camera.ViewMatrix, camera.ProjectionMatrix);
			}
		}

		private void DrawRotor()
		{
			GraphicsProxy.DrawGameObject(god, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(lotus, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(topCap, camera.ViewMatrix, camera.ProjectionMatrix);
			GraphicsProxy.DrawGameObject(baseCap, camera.ViewMatrix, camera.ProjectionMatrix);

			DrawPlates();
		}

		private void DrawPlates()
		{
			foreach (Plate plate in rotor.plates)
			{
				GraphicsProxy.DrawGameObject(plate, camera.ViewMatrix, camera.ProjectionMatrix);
				foreach (Plate.Slot slot in plate.slots)
				{
					// Only taken slots have a visible object; empty slots draw nothing.
					if (slot.type == Plate.Slot.Type.Taken)
					{
						GraphicsProxy.DrawGameObject(slot.obj, camera.ViewMatrix, camera.ProjectionMatrix);
					}
				}
			}
		}

		/// <summary>
		/// Plate rows are laid out from the bottom up: y starts 300 pixels below the panel top and
		/// moves up 25 per plate, so plate 0 is the lowest row. Each row is centred by offsetting
		/// half of the panel width left after MaxColors icons of 40 pixels.
		/// </summary>
		protected virtual void DrawInfoPanel()
		{
			int iconSize = 40;
			int iconPad = 25;

			spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

			spriteBatch.Draw(infoPanel, infoPanelPosition, Color.White);

			float x;
			float y = infoPanelPosition.Y + 300;

			foreach (Plate plate in rotor.plates)
			{
				x = infoPanelPosition.X + (infoPanel.Width - iconSize*(Constants.MaxColors))/2;
				foreach (Plate.Slot slot in plate.slots)
				{
					// A slot with no description leaves a gap, because x still advances by one
					// icon.
					if (slot.description != null)
					{
						spriteBatch.Draw(stickers[slot.description], new Vector2(x, y), Color.White);
					}
					x += iconSize;
				}
				y -= iconPad;
			}
			
			x = infoPanelPosition.X + 35;
			y = infoPanelPosition.Y + 370;
			
			// Treats the stopwatch ticks as TimeSpan ticks. For example, 83,456 ms shows as
			// 00:01:23.45, because milliseconds are divided by 10 to give hundredths.
			TimeSpan ellapsedTime = new TimeSpan(stopWatch.Ticks);
			spriteBatch.DrawString(defaultFont, string.Format("Time {0}:{1}:{2}.{3}", 
				ellapsedTime.Hours.ToString("00"),
				ellapsedTime.Minutes.ToString("00"),
				ellapsedTime.Seconds.ToString("00"),
				(ellapsedTime.Milliseconds/10).ToString("00")),
				new Vector2(x, y), Color.Black);
			y += 30;
			spriteBatch.DrawString(defaultFont, string.Format("Moves: {0}", movesCount), new Vector2(x, y), Color.Black);
			y += 30;
			spriteBatch.DrawString(defaultFont, string.Format("Difficulty: {0}", MainOptions.Instance["Difficulty"].Value), new Vector2(x, y), Color.Black);
			
			spriteBatch.End();
		}
		#endregion
		#region Resume support
		/// <summary>
		/// Must be called before LoadContent, which uses the flag and then clears it.
		/// </summary>
		internal void ResumeLast()
		{
			resume = true;
		}
		#endregion
		#endregion

		#region Sound methods
		/// <summary>
		/// Cycles through the shuffled Tracks order rather than picking at random: with three
		/// tracks, songIndex runs 0, 1, 2, 0. Each track is loaded once and then served from the
		/// cache.
		/// </summary>
		protected Song GetRandomTrack()
		{
			Song result;
			if (songs.ContainsKey(songIndex))
			{
				result = songs[songIndex];
			}
			else
			{
				result = content.Load<Song>(@"Audio\" + Tracks[songIndex]);
				songs[songIndex] = result;
			}
			songIndex = (songIndex + 1) % Tracks.Length;

			return result;
		}

		/// <summary>
		/// Because repeat is off, this starts the next track when one ends, but only during Play;
		/// in every other stage the music stays stopped.
		/// </summary>
		virtual public void OnTrackStopped()
		{
			if (stage == Stage.Play)
			{
				song = GetRandomTrack();
				SoundProxy.PlayTrack(song);
			}
		}
		#endregion
	}
}
