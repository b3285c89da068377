namespace Telvonex.Dewarp
{
    /// <summary>
    /// Names mounting position of dewarp.
    /// </summary>
    public enum TiltOrientation
    {
        /// <summary>
        /// The numbers differ from the native module's orientation codes; DewarpingService maps
        /// between the two. NotApplicable means the service should not be used.
        /// </summary>
        NotApplicable = 0,
        
        /// <summary>
        /// The camera is in the ceiling.
        /// </summary>
        Ceiling = 1,
        
        /// <summary>
        /// The camera is on a desk.
        /// </summary>
        Desk = 2,
        
        /// <summary>
        /// The camera is hanging on the wall.
        /// </summary>
        Wall = 3
    }
}
