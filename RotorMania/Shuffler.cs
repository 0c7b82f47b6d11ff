using System;

using Microsoft.Xna.Framework;


namespace RotorMania
{
    /// <summary>
    /// The Shuffler class is used to randomly distribute the colors among the
    /// plates of the Rotor.
    /// </summary>
    public sealed class Shuffler
    {

        /// <summary>
        /// Randomly shuffles the specified rotor.
        /// </summary>
        /// 
        /// <param name="rotor">
        /// The rotor that is about to be shuffled.
        /// </param>

        public static void Shuffle(Rotor rotor)
        {
            // Step 1: Read the number of exchanges from the selected difficulty.
            // The higher the difficulty setting, the more times the shuffler
            // will rearrange the colors.

            int limit = (int)MainOptions.Instance[MainOptions.DifficultyOption].Value;

            // Each pass swaps one slot pair, so the difficulty value is the number of swaps; a
            // difficulty of zero leaves the rotor untouched apart from the reset below.
            for (int index = 0; index < limit; index++)
            {

                // Step 2: Generate 2 random numbers representing 2 random colors
                // from among the ones defined in Constants.Colors.

                int color1 = Util.Random.Next(0, Constants.Colors.Length);
                // Random.Next excludes its upper bound, so the color index runs from 0 to
                // Length - 1; with 6 colors it is 0..5.
                int color2 = Util.Random.Next(0, Constants.Colors.Length);

                // Step 3: Generate 2 random numbers representing the position
                // of a plate in the silo.

                int plate1 = Util.Random.Next(0, rotor.plates.Length - 2);
                // The upper bound excludes the last two plates, so with 8 plates only indices 0..5
                // are drawn, matching the MaxPlates - 2 range reset below.
                int plate2 = Util.Random.Next(0, rotor.plates.Length - 2);

                // Step 4: "Exchange" the two colors

                Plate.Slot temp = rotor.silos[color1].slots[plate1];

                // move the second slot into the first position ...
                rotor.silos[color1].slots[plate1] = rotor.silos[color2].slots[plate2];
                // The silo and the plate arrays both hold the same slot, so each write goes to
                // both to keep the two views in step.
                rotor.plates[plate1].slots[color1] = rotor.silos[color2].slots[plate2];

                // ... and the saved slot into the second one
                rotor.silos[color2].slots[plate2] = temp;
                // Both drawn pairs may be equal, in which case the swap writes each slot back to
                // where it started.
                rotor.plates[plate2].slots[color2] = temp;


            }

            // Swapped slots still carry the angle and height of their old place, so every moved
            // object is realigned to its new color and plate index.
            Shuffler.ResetRotationAndPosition(rotor);
        }


        /// <summary>
        /// Resets the plates' rotation and position.
        /// </summary>
        /// 
        /// <param name="rotor">
        /// The rotor that is about to be shuffled.
        /// </param>

        public static void ResetRotationAndPosition(Rotor rotor)
        {
            for (int plate = 0; plate < Constants.MaxPlates - 2; plate++)
            {
                for (int color = 0; color < Constants.MaxColors; color++)
                {
                    // Each color gets an even share of a full turn; with 6 colors the angles step
                    // by 60 degrees.
                    rotor.plates[plate].slots[color].obj.rotation.Y = color * MathHelper.TwoPi / Constants.MaxColors;
                    // Plates are stacked upward by one VerticalStep per index, so plate 0 sits at
                    // height zero.
                    rotor.plates[plate].slots[color].obj.position.Y = plate * Constants.VerticalStep;

                }
            }
        }
    }
}
