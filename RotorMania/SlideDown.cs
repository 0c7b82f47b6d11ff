using System;

namespace RotorMania
{
	/// <summary>
	/// Represents a slide down, the mirror of <see cref="SlideUp"/>
	/// </summary>
	public sealed class SlideDown : Slide
	{
		public SlideDown(Silo target, int index)
		{
			this.index = index;
			this.target = target;

			// limit becomes the end of the run of taken slots that starts at index and goes down,
			// plus one more slot, capped at the first slot.
			this.limit = index;
			for (int i = index; i >= 0; i--)
			{
				if (target.slots[i].type != Plate.Slot.Type.Taken)
				{
					break;
				}

				if (limit > 0)
				{
					this.limit--;
				}
			}
		}

		/// <summary>
		/// Whether or not an element can be slid down
		/// </summary>
		public override Boolean CanSlide
		{
			get
			{
				bool result = false;

				if (target.slots[index].type == Plate.Slot.Type.Taken)
				{
					for (int i = index; i >= limit; i--)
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

		/// <summary>
		/// applies the slide distance
		/// </summary>
		/// <param name="rotor">The rotor containing the element to be slid</param>
		public override void Apply(Rotor rotor)
		{
			if (IsComplete)
				return;

			// Pieces from index down to limit + 1 fall together.
			for (int i = index; i > limit; i--)
			{
				target.slots[i].obj.position.Y -= Constants.SlideSpeedNormal;
			}

			total += Constants.SlideSpeedNormal;

			if (IsComplete)
			{
				SlideSlotsDown(rotor);
			}
		}

		/// <summary>
		/// Moves the slots once the animation is over: the hole goes up to index
		/// </summary>
		private void SlideSlotsDown(Rotor rotor)
		{
			int silo = Slide.GetSiloIndex(rotor, target);
			Plate.Slot saved = target.slots[limit];
			for (int i = limit; i < index; i++)
			{
				target.slots[i] = target.slots[i + 1];
				rotor.plates[i].slots[silo] = target.slots[i];
			}
			target.slots[index] = saved;
			rotor.plates[index].slots[silo] = saved;
		}
	}
}
