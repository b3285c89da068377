namespace AcsCore.Export
{
    /// <summary>
    /// Defines the supported for tilt orientation levels.
    /// </summary>
    public enum FilePlayerTiltOrientation
    {
        /// <summary>
        /// The tilt orientation has not been set.
        /// </summary>
        Undefined,
        /// <summary>
        /// Camera is mounted on a wall.
        /// </summary>
        Wall,
        /// <summary>
        /// Camera is mounted on a ceiling.
        /// </summary>
        Ceiling,
        /// <summary>
        /// Camera is mounted on a desk.
        /// </summary>
        Desk
    }
}
