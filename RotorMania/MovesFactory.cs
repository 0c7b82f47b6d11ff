/*
 * Builds one random move for the rotor: a slide of a plate in the given silo, followed by a
 * rotation of that plate. It records the silo the rotation carries the plate to, so the next call
 * can continue from there.
 */
namespace RotorMania
{
    using System;
    using Microsoft.Xna.Framework;

    public sealed class MovesFactory
    {
        private static int nextSilo;
        public static int NextSilo
        {
            get
            {
                return nextSilo;
            }
        }

        public static void Reset()
        {
            nextSilo = 0;
        }

        public static IMove Create(Rotor rotor, int nextSilo)
        {
            IMove move = null;
            Slide slide;
            Rotation rotate;

            int silo = nextSilo;
            // Random.Next excludes its upper bound, so only plates 0 to MaxPlates - 2 are tried.
            // The loop ends only once one of them has a non-empty slot in this silo.
            int slot = Util.Random.Next(0, Constants.MaxPlates - 1);
            while (rotor.plates[slot].slots[silo].type == Plate.Slot.Type.Empty)
            {
                slot = Util.Random.Next(0, Constants.MaxPlates - 1);
            }

            // try to slide up first - if plate is in the bottom position, just slide down
            slide = new SlideUp(rotor.silos[silo], slot);
            if (!slide.CanSlide)
            {
                slide = new SlideDown(rotor.silos[silo], slot);
            }

            move = slide;
            rotate = new Rotation();
            rotate.Target = rotor.plates[slot];
            int rand = Util.Random.Next(0, 2);
            rotate.Increment = rand == 0 ? Constants.RotationSpeedNormal : -Constants.RotationSpeedNormal;

            // Clockwise moves to the next silo and wraps to 0 past the last. Counter-clockwise
            // moves back one, so silo 0 becomes MaxColors - 1.
            if (rand == 0)   // clockwise
            {
                silo = ++silo % Constants.MaxColors;
            }
            else             // counter-clockwise
            {
                silo--;
                if (silo < 0)
                    silo += Constants.MaxColors;
            }

            move.Next = rotate;
            // Qualified with the class name because the parameter of the same name hides the
            // static field.
            MovesFactory.nextSilo = silo;

            return move;
        }
    }
}
