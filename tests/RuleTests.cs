/*
 * Checks game rules directly on model objects, without menus or input. Each test builds a rotor
 * with NewRotor or a fresh score or award table, then applies moves through Run or calls the rule
 * methods. The rules checked are high-score ordering, awards by difficulty, when a slide is
 * allowed, how far a shuffle reaches, and rotation angle and hole movement. A fresh rotor is
 * solved, with its hole in silo 0 of the top plate.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using RotorMania;
using Xunit;

namespace RotorMania.Tests
{
    public class RuleTests : GameTest
    {
        /// <summary>
        /// Builds an entry with the given time and one move, so only ticks decide its place in the
        /// table.
        /// </summary>
        static HiScore.Entry Score(long ticks)
        {
            HiScore.Entry entry = new HiScore.Entry();
            entry.ticks = ticks;
            entry.moves = 1;
            return entry;
        }

        [Fact]
        public void HiScoreKeepsTheFastestTimesFirstAndEmptySlotsLast()
        {
            HiScore hiscore = new HiScore(HiScore.MaxEntries);
            foreach (long ticks in new long[] { 500, 300, 400 })
            {
                HiScore.Entry entry = Score(ticks);
                hiscore.SetScore(ref entry);
            }
            // Entries are kept ascending by ticks, and unused places hold 0 at the end: 500, 300,
            // 400 gives 300, 400, 500, 0, 0.
            Assert.Equal(new long[] { 300, 400, 500, 0, 0 }, hiscore.entries.Select(e => e.ticks));

            foreach (long ticks in new long[] { 600, 200, 700 })
            {
                HiScore.Entry entry = Score(ticks);
                hiscore.SetScore(ref entry);
            }
            HiScore.Entry slow = Score(900);
            // After 600, 200 and 700 the full table is 200 to 600, since 700 fell off. A slower
            // 900 is refused with -1.
            Assert.Equal(-1, hiscore.SetScore(ref slow));
            HiScore.Entry fast = Score(100);
            // A faster 100 goes to index 0 and pushes 600 off the end.
            Assert.Equal(0, hiscore.SetScore(ref fast));
            Assert.Equal(new long[] { 100, 200, 300, 400, 500 }, hiscore.entries.Select(e => e.ticks));
        }

        [Fact]
        public void AWinGrantsTheAwardOfItsDifficultyAndThoseBelowAsNew()
        {
            Awards awards = new Awards();
            awards.Apply(Options.Difficulty.Easy);
            Assert.Equal(new[] { true, false, false }, awards.awards.Select(a => a.Awarded));
            // Clearing IsNew on award 0 shows that a later Hard win doesn't mark an award already
            // held as new again.
            awards[0].IsNew = false;
            awards.Apply(Options.Difficulty.Hard);
            Assert.Equal(new[] { true, true, true }, awards.awards.Select(a => a.Awarded));
            Assert.Equal(new[] { false, true, true }, awards.awards.Select(a => a.IsNew));
        }

        [Fact]
        public void SlidesMoveOnlyARunThatMeetsTheHole()
        {
            Rotor rotor = NewRotor();
            // Silo 1 has no hole, and from the start silo 0 can't slide down from 5.
            Assert.False(new SlideUp(rotor.silos[1], 0).CanSlide);
            Assert.False(new SlideDown(rotor.silos[0], 5).CanSlide);

            Run(new SlideUp(rotor.silos[0], 2), rotor);
            Assert.Equal(Plate.Slot.Type.Empty, rotor.plates[2].slots[0].type);
            // With the hole now at plate 2, a slide down from 1 and a slide up from 3 are both
            // refused.
            Assert.False(new SlideDown(rotor.silos[0], 1).CanSlide);
            Assert.False(new SlideUp(rotor.silos[0], 3).CanSlide);

            Slide down = new SlideDown(rotor.silos[0], 5);
            Assert.True(down.CanSlide);
            Run(down, rotor);
            Assert.Equal(Plate.Slot.Type.Empty, rotor.silos[0].slots[5].type);
            for (int plate = 0; plate < Constants.MaxPlates; plate++)
            {
                Assert.Same(rotor.plates[plate].slots[0], rotor.silos[0].slots[plate]);
                // Each slot except the new hole at 5 must sit back at its plate's height, plate *
                // VerticalStep.
                if (plate != 5)
                    Assert.Equal(plate * Constants.VerticalStep, rotor.silos[0].slots[plate].obj.position.Y);
            }
        }

        [Fact]
        public void ShuffleReachesTheLastColoursSilo()
        {
            Rotor rotor = NewRotor();
            // Hard difficulty is set in the options singleton before shuffling, and Shuffle reads
            // it from there.
            MainOptions.Instance["Difficulty"].Value = Options.Difficulty.Hard;
            Shuffler.Shuffle(rotor);
            Assert.False(rotor.silos[Constants.MaxColors - 1].IsUniform);
        }

        [Fact]
        public void RotationTurnsOneSiloExactlyAndAPositiveIncrementMovesTheHoleUp()
        {
            Rotor rotor = NewRotor();
            Plate top = rotor.plates[Constants.MaxPlates - 1];
            float start = top.orientation.Y;
            Run(new Rotation { Target = top, Increment = Constants.RotationSpeedNormal }, rotor);
            // A positive rotation turns the top plate exactly one silo's angle, to five decimal
            // places. It moves the hole from silo 0 to silo 1.
            Assert.Equal(MathHelper.TwoPi / Constants.MaxColors, top.orientation.Y - start, 5);
            Assert.Equal(Plate.Slot.Type.Empty, rotor.silos[1].slots[Constants.MaxPlates - 1].type);

            Run(new Rotation { Target = top, Increment = -Constants.RotationSpeedNormal }, rotor);
            Run(new Rotation { Target = top, Increment = -Constants.RotationSpeedNormal }, rotor);
            // Two negative steps from silo 1 wrap the hole past silo 0 to silo 5.
            Assert.Equal(Plate.Slot.Type.Empty, rotor.silos[5].slots[Constants.MaxPlates - 1].type);
        }
    }
}
