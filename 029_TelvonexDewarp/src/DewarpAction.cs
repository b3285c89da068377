namespace Telvonex.Dewarp
{
    /// <summary>
    /// This names every action that can be executed through dewarp.
    /// </summary>
    public enum DewarpAction
    {
        /// <summary>
        /// The numeric values may be stored or sent elsewhere, so keep them stable.
        /// </summary>
        Unknown = 0,
        ZoomIn = 1,
        ZoomOut = 2,
        Left = 3,
        Right = 4,
        Up = 5,
        Down = 6,
        ResetZoom = 7
    }
}
