namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    /// <summary>
    /// Where the next read lies relative to a recording.
    /// </summary>
    public enum NextUp
    {
        // Unknown so far
        Unknown,

        // The next read should be before or at the start of this recording
        StartOfRecording,

        // The next read should be after the end of this recording
        EndOfRecording
    }
}
