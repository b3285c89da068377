namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// How full a playback buffer is, as reported to its listeners.
    /// </summary>
    public enum BufferLevel
    {
        Normal = 0,
        Low,
        Critical,
        LastAccess
    }
}
