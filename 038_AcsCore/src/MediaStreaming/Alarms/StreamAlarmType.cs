/*
 * Lists the kinds of stream alarm, each tagged with attributes. All but two name the media
 * exception type they correspond to. The other two, MediaFrameInterleaverBufferRemoved and
 * MissingMedia, are marked as warnings instead. Each member also carries exactly one of three
 * tags: a resource key for display text, SkipExtendedMessage, or AlwaysIgnoreSendAlarm. Values run
 * from 0 to 27 with no gaps.
 */
namespace AcsCore.MediaStreaming.Alarms
{
    /// <summary>
    /// Every value is set explicitly, so reordering members leaves the numbers unchanged. The next
    /// unused value is 28.
    /// </summary>
    public enum StreamAlarmType
    {
        /// <summary>
        /// Value 0, so an unset StreamAlarmType field or default(StreamAlarmType) reads as General.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.GeneralMediaException))]
        [SkipExtendedMessage]
        General = 0,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.HttpMediaException)), StreamAlarmTypeResource("StreamAlarmType_Http")]
        Http = 1,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.AuthenticationMediaException)), StreamAlarmTypeResource("StreamAlarmType_Authentication")]
        Authentication = 2,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ByteSerializationMediaException))]
        [SkipExtendedMessage]
        ByteSerialization = 3,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.CodeErrorMediaException))]
        [SkipExtendedMessage]
        CodeError = 4,
        /// <summary>
        /// Uses the same resource key as Network, so both alarm types look up the same display
        /// text.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ContactMediaException)), StreamAlarmTypeResource("StreamAlarmType_Network")]
        Contact = 5,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.EbmlSerializationMediaException))]
        [SkipExtendedMessage]
        EbmlSerialization = 6,
        /// <summary>
        /// Like ClientApi, this member has AlwaysIgnoreSendAlarm and has neither a resource key nor
        /// SkipExtendedMessage.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.EndOfMediaException))]
        [AlwaysIgnoreSendAlarm]
        EndOfMedia = 7,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.InterleaverQueueExceededMediaException))]
        [SkipExtendedMessage]
        InterleaverQueueExceeded = 8,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.MissingDataMediaException))]
        [SkipExtendedMessage]
        MissingData = 9,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.NetworkMediaException)), StreamAlarmTypeResource("StreamAlarmType_Network")]
        Network = 10,
        /// <summary>
        /// IndexSectionHeader wraps read I/O failures in ParseMediaException, which is the
        /// exception type named here.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ParseMediaException))]
        [SkipExtendedMessage]
        Parse = 11,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.RtpMediaException))]
        [SkipExtendedMessage]
        Rtp = 12,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.RtspMediaException))]
        [SkipExtendedMessage]
        Rtsp = 13,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.SdpMediaException))]
        [SkipExtendedMessage]
        Sdp = 14,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ServerMediaException))]
        [SkipExtendedMessage]
        Server = 15,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.TimeMediaException)), StreamAlarmTypeResource("StreamAlarmType_Time")]
        Time = 16,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnauthorizedAccessMediaException)), StreamAlarmTypeResource("StreamAlarmType_UnauthorizedAccess")]
        UnauthorizedAccess = 17,
        /// <summary>
        /// Shares the StreamAlarmType_Write resource key with Write, although it names a different
        /// exception type.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.AsfWriteMediaException)), StreamAlarmTypeResource("StreamAlarmType_Write")]
        AsfWrite = 18,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedVersionMediaException))]
        [SkipExtendedMessage]
        UnsupportedVersion = 19,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedVideoCodecMediaException))]
        [SkipExtendedMessage]
        UnsupportedVideoCodec = 20,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.UnsupportedAudioCodecMediaException))]
        [SkipExtendedMessage]
        UnsupportedAudioCodec = 21,
        /// <summary>
        /// WriteMediaException is the type IndexSectionHeader.Write throws when the underlying
        /// writer fails.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.WriteMediaException)), StreamAlarmTypeResource("StreamAlarmType_Write")]
        Write = 22,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ReadMediaException))]
        [SkipExtendedMessage]
        Read = 23,
        /// <summary>
        /// Has no exception type. StreamAlarmTypeWarning takes the place of
        /// StreamAlarmTypeException, and MissingMedia below does the same.
        /// </summary>
        [StreamAlarmTypeWarning]
        [SkipExtendedMessage]
        MediaFrameInterleaverBufferRemoved = 24,
        [StreamAlarmTypeWarning]
        [SkipExtendedMessage]
        MissingMedia = 25,
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.ClientApiMediaException))]
        [AlwaysIgnoreSendAlarm]
        ClientApi = 26,
        /// <summary>
        /// Highest value, 27. The trailing comma after it is legal in a C# enum.
        /// </summary>
        [StreamAlarmTypeException(typeof(Telvonex.MediaStreaming.MediaExceptions.FfmpegMediaException))]
        [SkipExtendedMessage]
        Ffmpeg = 27,
    }
}
