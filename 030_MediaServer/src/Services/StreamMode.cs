namespace MediaServer.Services
{
    /// <summary>
    /// LiveView is zero, the default value.
    /// </summary>
    public enum StreamMode
    {
        /// <summary>Stream from one or more cameras</summary>
        LiveView = 0,

        /// <summary>Stream from one camera and recording</summary>
        Playback,
    }
}
