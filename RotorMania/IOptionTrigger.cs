namespace RotorMania
{

    /// <summary>
    /// Provides an interface for event trigger callbacks.
    /// </summary>
    /// 
    /// <remarks>
    /// Before invoking the method on an object that implements the IOptionTrigger interface,
    /// verify that the object is not null.
    /// </remarks>
    /// 

    public interface IOptionTrigger
    {

        /// <summary>
        /// Callback triggered when the option has been selected.
        /// </summary>

        void OnSelect();
    }
}
