/*
 * Checks the main menu of TheGame end to end through the GameTest helpers: each test builds the
 * game, ticks it frame by frame, types keys and reads the terminal grid. GameTest sets trial mode,
 * Easy difficulty, Medium sound and Low music first. The dash-marked entry (Selected) and the type
 * of the game state show where the menu stands. The last test also reads the options file written
 * under the test's own home folder.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RotorMania;
using Xunit;

namespace RotorMania.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void StartShowsTheLogoThenWaitsAtTheIntroUntilEnterThenShowsTheMenu()
        {
            game = new TheGame();
            // One frame is enough for the logo to show and for storage to be set up.
            Tick(1);
            Assert.Contains("logo", Screen);
            Assert.True(StorageProxy.Initialized);

            TickUntil(() => Screen.Contains("splash"));
            // After 120 more frames at the splash the game must still be at the intro, since only
            // Enter moves it on.
            Tick(120);
            Assert.IsType<IntroState>(State);

            Press(Keys.Enter);
            foreach (string entry in new[] { "New Game", "Resume Last", "Difficulty:Easy", "Accomplishments", "Sound:Medium", "Music:Low", "Controls", "Unlock Full Game", "Quit" })
                Assert.Contains(entry, Screen);
            // Trial mode, set by GameTest, hides the Thank-You Note entry.
            Assert.DoesNotContain("Thank-You Note", Screen);
            Assert.Equal("New Game", Selected);
        }

        [Fact]
        public void VideoModeIsTheFirstFullScreenModeTheAdapterSupports()
        {
            game = new TheGame();
            Assert.Equal(1280, game.GraphicsDevice.Viewport.Width);
            Assert.Equal(720, game.GraphicsDevice.Viewport.Height);
            Assert.True(game.GraphicsDevice.PresentationParameters.IsFullScreen);
        }

        [Fact]
        public void MenuWrapsSkipsHiddenEntriesAndIgnoresDisabledOnes()
        {
            StartToMenu();
            // Up from the first entry wraps to Quit, the last; two Downs from Unlock Full Game
            // pass Quit and wrap back to New Game.
            Press(Keys.Up);
            Assert.Equal("Quit", Selected);
            Press(Keys.Up);
            Assert.Equal("Unlock Full Game", Selected);
            Press(Keys.Down);
            Press(Keys.Down);
            Assert.Equal("New Game", Selected);

            // With no saved game in the fresh home folder, Enter on Resume Last leaves the menu as
            // it was.
            Select("Resume Last");
            Assert.IsType<MenuState>(State);
            Select("Difficulty:Easy");
            Assert.Equal("Difficulty:Easy", Selected);

            // Enter on an option steps it to its next level, Medium to High; Escape at the main
            // menu then changes nothing.
            Select("Sound:Medium");
            Assert.Equal("Sound:High", Selected);
            Press(Keys.Escape);
            Assert.Equal("Sound:High", Selected);
        }

        [Fact]
        public void ControlsOpensFromTheMainMenuAndFromThePauseMenu()
        {
            StartToMenu();
            Select("Controls");
            Assert.Contains("controlsdlg", Screen);
            Assert.DoesNotContain("New Game", Screen);
            Press(Keys.Escape);
            Assert.Equal("Controls", Selected);

            Select("New Game");
            // Q during play opens the pause menu, with Controls selected.
            Press(Keys.Q);
            Assert.Equal("Controls", Selected);
            Press(Keys.Enter);
            Assert.Contains("controlsdlg", Screen);
            Press(Keys.Enter);
            Assert.Contains("Exit to Main", Screen);
        }

        [Fact]
        public void UnlockFullGameShowsTheErrorDialogWhenTheMarketplaceRefuses()
        {
            StartToMenu();
            Select("Unlock Full Game");
            Assert.Contains("errordlg", Screen);
            Assert.DoesNotContain("New Game", Screen);
            Press(Keys.Escape);
            Assert.Equal("Unlock Full Game", Selected);
        }

        [Fact]
        public void AccomplishmentsIsLockedInTheTrialAndShowsTheAwardsInTheFullVersion()
        {
            StartToMenu();
            Select("Accomplishments");
            Assert.DoesNotContain("scoresdlg", Screen);

            // After leaving trial mode, one frame passes before Enter so the menu sees the change;
            // Accomplishments is still the selected entry.
            Guide.IsTrialMode = false;
            Tick(1);
            Press(Keys.Enter);
            Assert.Contains("scoresdlg", Screen);
            Assert.Contains("No Awards Given", Screen);
            Press(Keys.Enter);
            Assert.Equal("Accomplishments", Selected);
        }

        [Fact]
        public void ThankYouNoteShowsInTheFullVersionWithThePlayersName()
        {
            Guide.IsTrialMode = false;
            StartToMenu();
            Select("Thank-You Note");
            Assert.Contains("thankyou", Screen);
            Assert.Contains("Guest,", Screen);
            Press(Keys.Enter);
            Assert.Equal("Thank-You Note", Selected);
        }

        [Fact]
        public void QuitSavesTheOptionsReadAtTheFirstMenuLoadAndEndsTheGame()
        {
            Directory.CreateDirectory(SavedGames);
            // The file is named after the player tag Guest, and the game reads it at the first
            // menu load.
            File.WriteAllText(Path.Combine(SavedGames, "Guest-options.xml"),
                "<OptionsSave><difficulty>Hard</difficulty><sound>Max</sound><music>Off</music></OptionsSave>");
            StartToMenu();
            Assert.Contains("Difficulty:Hard", Screen);
            Assert.Contains("Music:Off", Screen);

            bool exited = false;
            game.Exiting += delegate { exited = true; };
            // Sound wraps from Max round to Off.
            Select("Sound:Max");
            Assert.Equal("Sound:Off", Selected);
            Assert.False(exited);
            Select("Quit");
            Assert.True(exited);
            string saved = File.ReadAllText(Path.Combine(SavedGames, "Guest-options.xml"));
            Assert.Contains("<sound>Off</sound>", saved);
            Assert.Contains("<difficulty>Hard</difficulty>", saved);
        }
    }
}
