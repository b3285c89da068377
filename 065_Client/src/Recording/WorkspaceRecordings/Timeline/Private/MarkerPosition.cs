namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    /// <summary>
    /// Dictates the position of a marker text relative to the marker line position.
    /// </summary>
    internal enum MarkerPosition
    {
        /// <summary>
        /// Text drawn to the left or to the right of the marker line.
        /// </summary>
        Left,
        Right
    }
}
