namespace RotorMania
{
    /// <summary>
    /// Implements a class that fades objects in and out such that
    /// the transition between colors is un-noticeable from the
    /// human eye. 
    /// </summary>
    /// 
    /// <remarks>
    /// When the board highlights a color or a plate, it doesn't
    /// just flash the color for the duration of the touch. Rather,
    /// it displays the color, then as the left finger (thumb)
    /// keeps touching, fades the color toward the background image,
    /// then back to the original color once the finger has been
    /// lifted. The overall purpose of doing so is to make the
    /// whole experience visually appealing. 
    /// </remarks>
    /// 

    public interface IHighlight
    {
        /// <summary>
        /// Executes the fade process.
        /// </summary>
        
        void Apply();

        /// <summary>
        /// Cancels the highlight - useful when we need to stop
        /// the effect before it naturally ends.
        /// </summary>

        void Cancel();
    }
}
