using System.Text;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace RotorMania
{
    /// <summary>
    /// Like a physical silo, it stores the position of each color through
    /// the various plates making up the rotor.
    /// </summary>
    /// 
    /// <remarks>
    /// The Silo class is only an information repository because it ONLY stores
    /// the position of a given color throughout the all plates. It does not hold
    /// any values that would require a Matrix transformation.
    /// </remarks>
    /// 
    public sealed class Silo
    {
        /// <summary>
        /// Define the position of each plate.
        /// </summary>

        public Plate.Slot[] slots = new Plate.Slot[Constants.MaxPlates];

        /// <summary>
        /// SelectedIndex and IsSelected are set and read outside this class.
        /// </summary>
        public int SelectedIndex { get; set; }
        public bool IsSelected { get; set; }

        /// <summary>
        /// Used mostly for debugging.
        /// </summary>
        /// 
        /// <returns>
        /// A string that contains the position of each plate.
        /// </returns>

        public override string ToString()
        {
            StringBuilder buffer = new StringBuilder();

            foreach (var position in slots)
            {
                buffer.Append(position.ToString());
                buffer.Append(' ');
            }

            return buffer.ToString();
        }

        // Tests whether the distribution of a silo is uniform; i.e., if 
        // all colors are the same.

        public bool IsUniform
        {
            get
            {
                bool result = true;
                // A silo whose first slot is not Taken counts as not uniform; Black doubles as the
                // empty marker, so a piece actually colored Black would also fail this check.
                Color previousColor = (slots[0].type == Plate.Slot.Type.Taken) ? slots[0].obj.color : Color.Black;

                // bail out if the first slot is empty!

                if (previousColor != Color.Black)
                {
                    // The loop stops before the last slot, so the top plate is never compared,
                    // matching the MaxPlates - 2 range that Shuffler uses.
                    for (int index = 1; index < slots.Length - 1; index++)
                    {
                        Plate.Slot slot = slots[index];

                        // The color read here is compared before its slot type is checked, so an
                        // empty slot is compared using whatever color its object holds.
                        if (previousColor != slot.obj.color)
                        {
                            result = false;
                            break;
                        }

                        previousColor = (slot.type == Plate.Slot.Type.Taken) ? slot.obj.color : Color.Black;
                    }
                }
                else
                {
                    result = false;
                }

                return result;
            }
        }
    }
}
