namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// The streaming event types: the kinds of StreamAlarmType (same numbers, same media exceptions),
    /// reported as events (log keys) rather than alarms.
    /// </summary>
    public enum StreamingEventType
    {
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.GeneralMediaException))]
        [SkipExtendedMessage]
        General = 0,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.HttpMediaException)), StreamingEventTypeResource("StreamAlarmType_Http")]
        Http = 1,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.AuthenticationMediaException)), StreamingEventTypeResource("StreamAlarmType_Authentication")]
        Authentication = 2,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ByteSerializationMediaException))]
        [SkipExtendedMessage]
        ByteSerialization = 3,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.CodeErrorMediaException))]
        [SkipExtendedMessage]
        CodeError = 4,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ContactMediaException)), StreamingEventTypeResource("StreamAlarmType_Network")]
        Contact = 5,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.EbmlSerializationMediaException))]
        [SkipExtendedMessage]
        EbmlSerialization = 6,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.EndOfMediaException))]
        [AlwaysIgnoreSendEvent]
        EndOfMedia = 7,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.InterleaverQueueExceededMediaException))]
        [SkipExtendedMessage]
        InterleaverQueueExceeded = 8,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.MissingDataMediaException))]
        [SkipExtendedMessage]
        MissingData = 9,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.NetworkMediaException)), StreamingEventTypeResource("StreamAlarmType_Network")]
        Network = 10,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ParseMediaException))]
        [SkipExtendedMessage]
        Parse = 11,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.RtpMediaException))]
        [SkipExtendedMessage]
        Rtp = 12,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.RtspMediaException))]
        [SkipExtendedMessage]
        Rtsp = 13,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.SdpMediaException))]
        [SkipExtendedMessage]
        Sdp = 14,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ServerMediaException))]
        [SkipExtendedMessage]
        Server = 15,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.TimeMediaException)), StreamingEventTypeResource("StreamAlarmType_Time")]
        Time = 16,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnauthorizedAccessMediaException)), StreamingEventTypeResource("StreamAlarmType_UnauthorizedAccess")]
        UnauthorizedAccess = 17,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.AsfWriteMediaException)), StreamingEventTypeResource("StreamAlarmType_Write")]
        AsfWrite = 18,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedVersionMediaException))]
        [SkipExtendedMessage]
        UnsupportedVersion = 19,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedVideoCodecMediaException))]
        [SkipExtendedMessage]
        UnsupportedVideoCodec = 20,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedAudioCodecMediaException))]
        [SkipExtendedMessage]
        UnsupportedAudioCodec = 21,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.WriteMediaException)), StreamingEventTypeResource("StreamAlarmType_Write")]
        Write = 22,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ReadMediaException))]
        [SkipExtendedMessage]
        Read = 23,
        [StreamingEventTypeWarning]
        [SkipExtendedMessage]
        MediaFrameInterleaverBufferRemoved = 24,
        [StreamingEventTypeWarning]
        [SkipExtendedMessage]
        MissingMedia = 25,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ClientApiMediaException))]
        [AlwaysIgnoreSendEvent]
        ClientApi = 26,
        [StreamingEventTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.FfmpegMediaException))]
        [SkipExtendedMessage]
        Ffmpeg = 27,
    }
}
