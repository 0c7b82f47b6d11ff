namespace RotorMania
{
    /// <summary>
    /// A container holding the state of the current game being played.  
    /// </summary>
    /// 
    public sealed class GameSave
    {
        /// <summary>
        /// The rotor itself (the plates and the main body) and its Silo.
        /// </summary>

        public Rotor rotor;

        /// <summary>
        /// The total amount of ticks (frames) that the current game has been
        /// played for.
        /// </summary>

        public long ticks;

        /// <summary>
        /// The amount of moves the user has performed on the game.
        /// </summary>

        public int moves;

        /// <summary>
        /// The difficulty of the game.
        /// </summary>

        public Options.Difficulty difficulty;
    }
}
