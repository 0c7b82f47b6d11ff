using Microsoft.Xna.Framework;

namespace RotorMania
{
    /// <summary>
    /// States are linked both ways through Previous and Next, with IsSuspended used to pause a
    /// state while another runs over it.
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// The parent of this instance.
        /// </summary>
        /// 

        IGameState Previous { get; set; }

        /// <summary>
        /// The state to move to after this one; it can be null.
        /// </summary>
        IGameState Next { get; set; }

        /// <summary>
        /// Specifies whether the object has completed.
        /// </summary>
        /// 
        /// <value>
        /// True if complete.
        /// </value>

        bool IsComplete { get; }

        /// <summary>
        /// Property used for using stack behavior when we transition
        /// between states.
        /// </summary>
        bool IsSuspended { get; set; }

        /// <summary>
        /// Adds a state to the current state.
        /// </summary>
        /// 
        /// <param name="sub">
        /// A new state added to the current state.
        /// </param>

        void Add(IGameState sub);

        /// <summary>
        /// Loads all the game's assets and initializes its state.
        /// </summary>

        void LoadContent();

        /// <summary>
        /// Unloads all the game's assets.
        /// </summary>

        void UnloadContent();

        /// <summary>
        /// Updates the logic of the game.
        /// </summary>
        /// 
        /// <param name="gameTime">
        /// Snapshot of timing values provided by the engine.
        /// </param>

        void Update(GameTime gameTime);


        /// <summary>
        /// Draws the game's graphics.
        /// </summary>
        /// 
        /// <param name="gameTime">
        /// Snapshot of timing values provided by the engine.
        /// </param>

        void Draw(GameTime gameTime);
    }
}
