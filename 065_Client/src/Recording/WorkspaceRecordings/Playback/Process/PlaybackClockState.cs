namespace Client.Recording.WorkspaceRecordings.Playback.Process
{
    /// <summary>
    /// Whether the playback clock is running or held.
    /// </summary>
    public enum PlaybackClockState
    {
        Started,
        Paused,
        // The name the playback controls' clock handlers use for Started.
        Playing = Started
    }
}
