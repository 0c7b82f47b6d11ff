using System;
using Microsoft.Xna.Framework;

namespace RotorMania
{
    /// <summary>
    /// Turns one plate by one silo. A positive increment moves slot i to slot i + 1.
    /// </summary>
    public sealed class Rotation : IMove
    {
        private static readonly float SiloStep = MathHelper.TwoPi / Constants.MaxColors;

        private float total;
        private bool complete;

        /// <summary>
        /// The plate that turns.
        /// </summary>
        public Plate Target { get; set; }

        /// <summary>
        /// The angle turned each frame; its sign gives the direction.
        /// </summary>
        public float Increment { get; set; }

        public IMove Next { get; set; }

        public bool IsComplete
        {
            get { return complete; }
        }

        public void Apply(Rotor rotor)
        {
            if (complete)
                return;

            // The last frame turns only what is left, so the plate ends exactly on a silo.
            float inc = Increment;
            if (Math.Abs(total + inc) >= SiloStep)
            {
                inc = Math.Sign(Increment) * SiloStep - total;
                complete = true;
            }

            Target.Rotate(inc);
            total += inc;

            if (complete)
            {
                ShiftSlots(rotor);
            }
        }

        /// <summary>
        /// Moves the plate's slots one place in the turning direction; the silos follow.
        /// </summary>
        private void ShiftSlots(Rotor rotor)
        {
            int shift = Increment > 0 ? 1 : Constants.MaxColors - 1;
            Plate.Slot[] slots = (Plate.Slot[])Target.slots.Clone();
            for (int i = 0; i < Constants.MaxColors; i++)
            {
                Target.slots[(i + shift) % Constants.MaxColors] = slots[i];
            }

            int plate = Array.IndexOf(rotor.plates, Target);
            for (int silo = 0; silo < Constants.MaxColors; silo++)
            {
                rotor.silos[silo].slots[plate] = Target.slots[silo];
            }
        }
    }
}
