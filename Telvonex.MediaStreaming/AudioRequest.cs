namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Whether a stream request asks for audio.
    /// </summary>
    public enum AudioRequest
    {
        NoAudio = 0,
        None = NoAudio,
        Disabled = NoAudio,
        Unessential = 1,
        Enabled = Unessential,
        AudioRequired = 2,
        All = AudioRequired,
    }
}
