using System;

namespace RotorMania
{
	/// <summary>
	/// Moves a run of balls of one silo a plate up or down into the hole
	/// </summary>
	public abstract class Slide : IMove
	{
		/// <summary>
		/// The plate of the selected ball
		/// </summary>
		protected int index;

		/// <summary>
		/// The far end of the run: the hole when the slide can be made
		/// </summary>
		protected int limit;

		protected Silo target;

		/// <summary>
		/// The distance slid so far
		/// </summary>
		protected float total;

		/// <summary>
		/// Whether the run from index meets the hole
		/// </summary>
		public abstract Boolean CanSlide { get; }

		public bool IsComplete
		{
			get
			{
				return total >= Constants.VerticalStep;
			}
		}

		public IMove Next { get; set; }

		public abstract void Apply(Rotor rotor);

		/// <summary>
		/// The index of a silo in the rotor
		/// </summary>
		public static int GetSiloIndex(Rotor rotor, Silo silo)
		{
			return Array.IndexOf(rotor.silos, silo);
		}
	}
}
