/*
 * Drives the game end to end through the GameTest harness. Each test reaches the menu, picks
 * entries, feeds key presses or gamepad states and advances frames. It then checks private state
 * fields and the rendered screen text. The tests cover a fresh shuffled game, camera-relative silo
 * selection, saving from the pause menu and resuming a saved rotor. They also cover a one-move win
 * with awards and high scores persisted, and how music volume and tracks follow the options.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using RotorMania;
using Xunit;

namespace RotorMania.Tests
{
    public class PlayTests : GameTest
    {
        /// <summary>A plate's row of the info panel's colour grid: five cells a sticker.</summary>
        static string Row(Plate plate)
        {
            // Each slot's description, with null as empty, is padded or cut to exactly five
            // characters. The cells are joined and trailing spaces trimmed, so descriptions "Red",
            // null, "Green" give "Red       Green".
            return string.Concat(plate.slots.Select(slot => (slot.description ?? "").PadRight(5).Substring(0, 5))).TrimEnd();
        }

        [Fact]
        public void NewGameShufflesThenKeysRotateTheSelectedPlateAndZoom()
        {
            StartToMenu();
            Select("New Game");
            PlayUntilStill();
            Rotor rotor = Field<Rotor>(State, "rotor");
            // A new game must leave the rotor shuffled, so it can't be solved at move 0.
            Assert.False(rotor.IsUniform);
            Assert.Contains("Moves: 0", Screen);
            Assert.Contains("Difficulty: Easy", Screen);
            Assert.Contains(Row(rotor.plates[0]), Screen);

            // The clone copies only the array of slot references, so Assert.Same below shows slot
            // objects moved between indices rather than being rebuilt.
            Plate.Slot[] before = (Plate.Slot[])rotor.plates[0].slots.Clone();
            Press(Keys.Right);
            PlayUntilStill();
            for (int i = 0; i < Constants.MaxColors; i++)
            {
                // Right turns plate 0 one step forward, so the slot at i ends at (i + 1) mod
                // MaxColors and the last index wraps to 0.
                Assert.Same(before[i], rotor.plates[0].slots[(i + 1) % Constants.MaxColors]);
                // Plates and silos share the same slot objects, so silo i's bottom slot must be
                // the plate's slot i after the turn.
                Assert.Same(rotor.plates[0].slots[i], rotor.silos[i].slots[0]);
            }
            Assert.Contains("Moves: 1", Screen);
            Assert.Contains(Row(rotor.plates[0]), Screen);

            Camera camera = Field<Camera>(State, "camera");
            Press(Keys.OemMinus);
            // One press of the minus key must set the camera distance to exactly -306.
            Assert.Equal(-306f, camera.Distance);
        }

        [Fact]
        public void LeftStickLeavesTheSelectedSiloOnTheOneTheCameraFaces()
        {
            StartToMenu();
            Select("New Game");
            PlayUntilStill();
            // The left stick is held fully left for 16 frames and then released. The extra frame
            // lets the selected silo follow the camera, which ends at angle 148 facing silo 5.
            GamePad.SetState(PlayerIndex.One, new GamePadState(new Vector2(-1, 0), new Vector2()));
            Tick(16);
            GamePad.SetState(PlayerIndex.One, new GamePadState());
            Tick(1);
            Assert.Equal(148f, Field<Camera>(State, "camera").Angle);
            Rotor rotor = Field<Rotor>(State, "rotor");
            Assert.Same(rotor.silos[5], rotor.SelectedSilo);
        }

        [Fact]
        public void ExitToMainFromThePauseMenuSavesTheGame()
        {
            StartToMenu();
            Select("New Game");
            PlayUntilStill();
            Press(Keys.Q);
            Assert.Contains("Resume", Screen);
            // One Up press from the pause menu's initial item lands on Exit to Main.
            Press(Keys.Up);
            Assert.Equal("Exit to Main", Selected);
            Press(Keys.Enter);
            Assert.IsType<MenuState>(State);
            // The save file name is the player tag "Guest" with "-rotor.xml" appended, placed
            // under SavedGames.
            Assert.True(File.Exists(Path.Combine(SavedGames, "Guest-rotor.xml")));
        }

        [Fact]
        public void ResumeLastLoadsTheSavedRotorAndASlideMovesTheHole()
        {
            // Turning trial mode off comes before the menu is built, so Resume Last is available
            // to select.
            Guide.IsTrialMode = false;
            StartToMenu();
            SaveGame(NewRotor(), 7);
            Select("Resume Last");
            Rotor rotor = Field<Rotor>(State, "rotor");
            // A loaded rotor must rebuild the shared grid: plate p's slot s is the same object as
            // silo s's slot p.
            for (int plate = 0; plate < Constants.MaxPlates; plate++)
                for (int silo = 0; silo < Constants.MaxColors; silo++)
                    Assert.Same(rotor.plates[plate].slots[silo], rotor.silos[silo].slots[plate]);
            // One frame is drawn before the panel text is read, so it shows the saved move count
            // 7.
            Tick(1);
            Assert.Contains("Moves: 7", Screen);
            Assert.Contains("Difficulty: Med", Screen);

            // Up slides the selected silo, moving the hole to its bottom slot and leaving slot 6
            // at height 60. The slide counts as move 8.
            Press(Keys.Up);
            PlayUntilStill();
            Assert.Equal(Plate.Slot.Type.Empty, rotor.silos[0].slots[0].type);
            Assert.Equal(60f, rotor.silos[0].slots[6].obj.position.Y);
            Assert.Contains("Moves: 8", Screen);
        }

        [Fact]
        public void WinningMoveShowsTheAwardsSavesThemAndTheMusicFadesOut()
        {
            Guide.IsTrialMode = false;
            StartToMenu();
            Rotor rotor = NewRotor();
            // Turning plate 0 backwards unsolves a fresh rotor, so a single Right press solves it
            // again in one move.
            Run(new Rotation { Target = rotor.plates[0], Increment = -Constants.RotationSpeedNormal }, rotor);
            Assert.False(rotor.IsUniform);
            SaveGame(rotor, 0);
            Select("Resume Last");

            Press(Keys.Right);
            TickUntil(() => Screen.Contains("scoresdlg"));
            Assert.Equal(1, HiScore.Instance.entries[0].moves);
            // A Medium win grants awards 0 and 1 but not 2, by the rule
            // AWinGrantsTheAwardOfItsDifficultyAndThoseBelowAsNew checks.
            Assert.True(Awards.Instance[0].Awarded && Awards.Instance[1].Awarded);
            Assert.False(Awards.Instance[2].Awarded);
            float volume = MediaPlayer.Volume;
            // After 1300 frames the music must be quieter than when the dialog appeared, and
            // stopped.
            Tick(1300);
            Assert.True(MediaPlayer.Volume < volume);
            Assert.Equal(MediaState.Stopped, MediaPlayer.State);

            Press(Keys.Enter);
            Assert.IsType<MenuState>(State);
            // Replacing the singletons makes the loads below prove the award and score came from
            // storage, not memory.
            Awards.Instance = new Awards();
            HiScore.Instance = new HiScore(HiScore.MaxEntries);
            Assert.True(StorageProxy.LoadAwards(BaseState.PlayerTagName)[0].Awarded);
            Assert.Equal(1, StorageProxy.LoadHiscore(BaseState.PlayerTagName).entries[0].moves);
            Select("Accomplishments");
            Assert.Contains("award01", Screen);
            Assert.DoesNotContain("No Awards Given", Screen);
        }

        [Fact]
        public void MusicVolumeFollowsTheOptionAndTheNextTrackStartsWhenOneEnds()
        {
            StartToMenu();
            Assert.True(MediaPlayer.IsRepeating);
            // Menu music loops at volume 0.4, and selecting Music:Low sets it to 0.6.
            Assert.Equal(0.4f, MediaPlayer.Volume);
            Select("Music:Low");
            Assert.Equal(0.6f, MediaPlayer.Volume);

            Select("New Game");
            // In play, tracks don't loop. Music still playing after 1300 frames shows that the
            // next track started when one ended.
            Assert.False(MediaPlayer.IsRepeating);
            PlayUntilStill();
            Tick(1300);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);
        }
    }
}
