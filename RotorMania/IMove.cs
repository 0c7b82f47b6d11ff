namespace RotorMania
{
    /// <summary>
    /// Moves form a linked chain through Next, and IsComplete signals when Apply has finished its
    /// work on the rotor.
    /// </summary>
    public interface IMove
    {
        /// <summary>
        /// Determines whether a move is complete.
        /// </summary>
        /// 
        /// <value>
        /// 
        /// True if the move is complete.
        /// 
        /// </value>

        bool IsComplete { get; }

        /// <summary>
        /// Applies this instance to a rotor.
        /// </summary>
        /// 
        /// <param name="rotor">
        /// The rotor object to which the object will be applied.
        /// </param>

        void Apply(Rotor rotor);

        /// <summary>
        /// Gets or sets the next move.
        /// </summary>
        /// 
        /// <value>
        /// 
        /// An object implementing the IMove interface.
        /// 
        /// </value>

        IMove Next { get; set; }

    }
}
