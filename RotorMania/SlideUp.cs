using System;
using Microsoft.Xna.Framework;

namespace RotorMania
{
	/// <summary>
	/// Represents a slide up
	/// </summary>
	public sealed class SlideUp : Slide
	{

		public SlideUp(Silo target, int index)
		{
			this.index = index;
			this.target = target;

			// limit becomes the end of the run of taken slots that starts at index, plus one more
			// slot, capped at the last slot.
			this.limit = index;
			for (int i = index; i < target.slots.Length; i++)
			{
				if (target.slots[i].type != Plate.Slot.Type.Taken)
				{
					break;
				}

				if (limit < target.slots.Length - 1)
				{
					this.limit++;
				}
			}

		}

        #region Properties

        /// <summary>
        /// Whether or not an element can be slid up
        /// </summary>
        public override Boolean CanSlide
        {
            get
            {
                bool result = false;

                // A slide needs a taken slot at index and an empty slot within the range up to
                // limit.
                if (target.slots[index].type == Plate.Slot.Type.Taken)
                {
                    for (int i = index; i <= limit; i++)
                    {
                        if (target.slots[i].type == Plate.Slot.Type.Empty)
                        {
                            result = true;
                            break;
                        }
                    }
                }

                return result;
            }
        }

        #endregion

        /// <summary>
        /// applies the slide distance
        /// </summary>
        /// <param name="rotor">The rotor containing the element to be slid</param>
        public override void Apply(Rotor rotor)
        {
			if (IsComplete)
				return;

			// Pieces from index up to limit - 1 rise together; total adds up the distance until
			// IsComplete.
			for (int i = index; i < limit; i++)
            {
                target.slots[i].obj.position.Y += Constants.SlideSpeedNormal;
            }

			total += Constants.SlideSpeedNormal;

            /*
             * We will assume that the plate physically moving has Normal speed,
             * otherwise you would have gotten the following:
             * 
             * Elements Slide             : ######  Plate Slide : #######
             * 
             * happening in the column of the silo you are sliding out!
             */
            if (IsComplete)
            {
                /*
                 * The slots are only really moved once the
                 * slide animation has reached its stopping point
                 */
                SlideSlotsUp(rotor);
			}
        }

        /// <summary>
        /// This is what occurs only once this slide object is complete
        /// </summary>
        private void SlideSlotsUp(Rotor rotor)
        {
            //do the slot saving
            Plate.Slot saved = target.slots[limit];
            for (int i = limit; i > index; i--)
            {
                target.slots[i] = target.slots[i - 1];
                rotor.plates[i].slots[Slide.GetSiloIndex(rotor, target)] = target.slots[i];
            }
            target.slots[this.index] = saved;
            rotor.plates[index].slots[Slide.GetSiloIndex(rotor, target)] = saved;
        }
    }
}
