using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using RotorMania;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RotorMania.Tests
{
    /// <summary>
    /// Drives TheGame frame by frame with typed keys, reading the terminal screen, with its saved
    /// games in a home folder of the test's own.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string home = Directory.CreateTempSubdirectory("rotormania-").FullName;
        protected TheGame game;

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Guide.IsTrialMode = true;
            MainOptions.Instance["Difficulty"].Value = Options.Difficulty.Easy;
            MainOptions.Instance["Sound"].Value = Options.LevelSwitch.Medium;
            MainOptions.Instance["Music"].Value = Options.LevelSwitch.Low;
            HiScore.Instance = new HiScore(HiScore.MaxEntries);
            Awards.Instance = new Awards();
            GamePad.SetState(PlayerIndex.One, new GamePadState());
        }

        public void Dispose()
        {
            Directory.Delete(home, true);
        }

        protected string SavedGames { get { return Path.Combine(home, "SavedGames", "RotorMania"); } }
        protected string Screen { get { return game.GraphicsDevice.ToString(); } }
        protected IGameState State { get { return Field<IGameState>(game, "gameState"); } }

        /// <summary>The entry marked by the dash of the dialog on screen.</summary>
        protected string Selected
        {
            get { return Regex.Match(Screen, @"^ *- +(\S.*?) *$", RegexOptions.Multiline).Groups[1].Value; }
        }

        protected void Tick(int frames)
        {
            for (int i = 0; i < frames; i++)
                game.Tick();
        }

        /// <summary>Keys down for one frame, then up for one.</summary>
        protected void Press(params Keys[] keys)
        {
            Keyboard.Type(keys);
            Tick(2);
        }

        protected void TickUntil(Func<bool> done)
        {
            for (int i = 0; i < 3000 && !done(); i++)
                game.Tick();
            Assert.True(done(), Screen);
        }

        protected void StartToMenu()
        {
            game = new TheGame();
            TickUntil(() => Screen.Contains("splash"));
            Press(Keys.Enter);
            Assert.IsType<MenuState>(State);
        }

        /// <summary>Moves down the menu to the entry and presses Enter on it.</summary>
        protected void Select(string entry)
        {
            for (int i = 0; i < 12 && Selected != entry; i++)
                Press(Keys.Down);
            Assert.Equal(entry, Selected);
            Press(Keys.Enter);
        }

        /// <summary>Ticks until the move under way, shuffle included, is over.</summary>
        protected void PlayUntilStill()
        {
            TickUntil(() => Field<object>(State, "stage").ToString() != "Shuffle" && Field<IMove>(State, "currentMove") != null && Field<IMove>(State, "currentMove").IsComplete);
        }

        protected static T Field<T>(object target, string name)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>A solved rotor, as PlayState builds it.</summary>
        protected static Rotor NewRotor()
        {
            ContentManager content = new ContentManager(new GameServiceContainer(), "Content");
            return new Rotor(Enumerable.Range(0, Constants.MaxPlates).Select(i => new Plate(content, i)).ToArray());
        }

        protected static void Run(IMove move, Rotor rotor)
        {
            while (!move.IsComplete)
                move.Apply(rotor);
        }

        /// <summary>Saves the rotor as the last game, to be resumed from the menu.</summary>
        protected static void SaveGame(Rotor rotor, int moves)
        {
            GameSave save = new GameSave();
            save.rotor = rotor;
            save.moves = moves;
            save.difficulty = Options.Difficulty.Med;
            StorageProxy.SaveGame(save, BaseState.PlayerTagName);
        }
    }
}
