namespace Telvonex.MediaEngine.Streaming.Data
{
    /// <summary>
    /// Most values are DirectShow EC_ codes; 0x8001 and up are custom codes, so they cannot collide
    /// with standard ones.
    /// </summary>
    public enum GraphEventCode
    {
        /// <summary>
        /// No event.
        /// </summary>
        None = 0,

        /// <summary>
        /// There was an error, but the filter will continue playing.
        /// </summary>
        ErrorStillPlaying = 8,

        /// <summary>
        /// An error has occurred and filter has stopped playing.
        /// </summary>
        ErrorAbort = 3,

        /// <summary>
        /// A non-fatal error. The graph continues to run.
        /// </summary>
        StreamErrorStillPlaying = 7,

        /// <summary>
        /// there is a fatal error on the input source.
        /// </summary>
        /// <remarks>Also called stream error.</remarks>
        StreamErrorStopped = 6,

        /// <summary>
        /// Non-fatal error from the VMR-9 when we fail to reconnect after renegotiation.
        /// </summary>
        VideoMixingRendererReconnectionFailed = 85,

        /// <summary>
        /// Internal error when triggering an event.
        /// </summary>
        EventHandlingFailed = 0x8003,

        /// <summary>
        /// Not sent.
        /// </summary>
        UserAbort = 2,

        /// <summary>
        /// Host soundcard is in use.
        /// </summary>
        SoundDeviceOutError = 513,

        /// <summary>
        /// Buffering data.
        /// </summary>
        BufferingData = 17,

        /// <summary>
        /// The source has reached the end.
        /// </summary>
        Complete = 1,

        /// <summary>
        /// Resolving filter, not sent.
        /// </summary>
        EndOfSegment = 28,

        /// <summary>
        /// The media length changed.
        /// </summary>
        LengthChanged = 30,

        /// <summary>
        /// Resolving filter
        /// </summary>
        OpeningFile = 16,

        /// <summary>
        /// Paused.
        /// </summary>
        Paused = 14,

        /// <summary>
        /// Dewarping quality changed; see OnQualityChanged.
        /// </summary>
        QualityChange = 11,

        /// <summary>
        /// A new segment started.
        /// </summary>
        SegmentStarted = 29,

        /// <summary>
        /// Paused and resumed graph
        /// </summary>
        StateChange = 50,

        /// <summary>
        /// A frame step finished.
        /// </summary>
        StepComplete = 36,

        /// <summary>
        /// Custom event definition.
        /// </summary>
        CameraStationNoConnection = 0x8001,
        
        /// <summary>
        /// Custom event definition.
        /// </summary>
        DeviceReinitializationFailed = 0x8002,

        // DirectShow's EC_DISPLAY_CHANGED and EC_DEVICE_LOST (the client's video control reopens its stream on them).
        DisplayChanged = 0x16,

        DeviceLost = 0x1F
    }
}
