namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Constants used when setting up a media streaming session.
    /// </summary>
    public static class MediaStreamingUriConstants
    {
        /// <summary>
        /// Mode used in live view.
        /// </summary>
        public const string LiveViewMode = "liveview";

        /// <summary>
        /// Mode used in playback.
        /// </summary>
        public const string PlaybackMode = "playback";

        /// <summary>
        /// Mode used in analytics.
        /// </summary>
        public const string AnalyticsMode = "analytics";

        /// <summary>
        /// Mode used in audio transmit.
        /// </summary>
        public const string AudioTransmitMode = "audiotransmit";

        /// <summary>
        /// Stream Uri parameter for setting the mode. Used in all cases. <see cref="LiveViewMode"/>, <see cref="PlaybackMode"/>, <see cref="AnalyticsMode"/> or <see cref="AudioTransmitMode"/>.
        /// </summary>
        public const string ModeParameter = "mode";

        /// <summary>
        /// Stream Uri parameter for setting the session id. Used in <see cref="LiveViewMode"/>.
        /// </summary>
        public const string SessionParameter = "session";

        /// <summary>
        /// Stream Uri parameter for setting the token. Used in all cases.
        /// </summary>
        public const string TokenParameter = "token";

        /// <summary>
        /// Stream Uri parameter for setting the position. Used in <see cref="PlaybackMode"/>.
        /// </summary>
        public const string PositionParameter = "position";

        /// <summary>
        /// Stream Uri parameter for setting the duration. Used in <see cref="PlaybackMode"/>.
        /// </summary>
        public const string DurationParameter = "duration";

        /// <summary>
        /// Stream Uri parameter for setting the camera id. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>.
        /// </summary>
        public const string CameraIdParameter = "camera";

        /// <summary>
        /// Stream Uri parameter for setting the quality level used. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>. <see cref="QualityLevelHighValue"/>, <see cref="QualityLevelMediumValue"/> or <see cref="QualityLevelLowValue"/>.
        /// Setting highest available value. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>. <see cref="QualityLevelHighestAvailableValue"/>.
        /// Setting lowest available value. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>. <see cref="QualityLevelLowestAvailableValue"/>.
        /// </summary>
        public const string QualityLevelParameter = "quality";

        /// <summary>
        /// Stream Uri parameter for setting if something that uses audio should start playing it if available. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>. 1 or 0.
        /// </summary>
        public const string UseAudioIfAvailableParameter = "audio";

        /// <summary>
        /// Stream Uri parameter for setting the sequence start time. Used in <see cref="AnalyticsMode"/>.
        /// </summary>
        public const string SequenceParameter = "sequence";

        /// <summary>
        /// Stream Uri parameter for setting the start time. Used in <see cref="AnalyticsMode"/>.
        /// </summary>
        public const string StartTimeParameter = "start";

        /// <summary>
        /// Stream Uri parameter for setting the end time. Used in <see cref="PlaybackMode"/>.
        /// </summary>
        public const string EndTimeParameter = "end";

        /// <summary>
        /// Stream Uri parameter for setting if frame rolling is or will be used. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>. 1 or 0.
        /// </summary>
        public const string UseFramePrerollingParameter = "prerolling";

        /// <summary>
        /// Stream Uri parameter for setting the playback rate. Used in <see cref="PlaybackMode"/>.
        /// </summary>
        public const string RateParameter = "rate";

        /// <summary>
        /// Stream Uri parameter for setting the data rate limit. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>.
        /// </summary>
        public const string DataRateLimitParameter = "dataRateLimit";

        /// <summary>
        /// Stream Uri parameter for setting the frame rate limit. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>.
        /// </summary>
        public const string FrameRateLimitParameter = "frameRateLimit";

        /// <summary>
        /// Stream Uri parameter for setting the recording id. Used in <see cref="AudioTransmitMode"/>.
        /// </summary>
        public const string RecordingIdParameter = "recordingId";

        /// <summary>
        /// Beginning of x-telvonex parameter name. The parameter must start with the first word DefaultXTelvonexName and be equally named as the x-telvonex parameter used in the clients RenewSession call. The mode is optional left out in RenewSession call and can then be set in requested StreamUri. Used in <see cref="LiveViewMode"/> and <see cref="PlaybackMode"/>.
        /// </summary>
        public const string XTelvonexParameterBeginning = "X_TELVONEX_";

        /// <summary>
        /// Use this format when giving start and end time in Uri. Send to <see cref="StartTimeParameter"/> or <see cref="EndTimeParameter"/>.
        /// </summary>
        public const string DateFormat = "yyyy-MM-dd-HHmmss-fffffffZ";

        /// <summary>
        /// Stream Uri parameter <see cref="QualityLevelParameter"/> value for requesting high quality.
        /// </summary>
        public const string QualityLevelHighValue = "high";

        /// <summary>
        /// Stream Uri parameter <see cref="QualityLevelParameter"/> value for requesting medium quality.
        /// </summary>
        public const string QualityLevelMediumValue = "medium";

        /// <summary>
        /// Stream Uri parameter <see cref="QualityLevelParameter"/> value for requesting low quality.
        /// </summary>
        public const string QualityLevelLowValue = "low";

        /// <summary>
        /// Stream Uri parameter <see cref="QualityLevelParameter"/> value for requesting highest available quality.
        /// </summary>
        public const string QualityLevelHighestAvailableValue = "highestavailable";

        /// <summary>
        /// Stream Uri parameter <see cref="QualityLevelParameter"/> value for requesting lowest available quality.
        /// </summary>
        public const string QualityLevelLowestAvailableValue = "lowestavailable";

        /// <summary>
        /// Setting quality level to external. The player will then use it's own quality level settings.
        /// </summary>
        public const string QualityLevelExternal = "external";

        /// <summary>
        /// Stream Uri parameter <see cref="UseMetadataIfAvailable"/> value for using metadata if available.
        /// </summary>
        public const string UseMetadataIfAvailable = "metadata";
    }
}
