namespace WindowsClientApi.Common.RubicDecoder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data transfer object representing the decoders error code.
    /// </summary>
    [DataContract]
    public enum DecoderErrorCodeDto
    {
        /// <summary>
        /// Decoder internal error.
        /// </summary>
        [EnumMember]
        DecoderInternalError = 0,

        /// <summary>
        /// Failed to connect to decoder.
        /// </summary>
        [EnumMember]
        DecoderFailedToConnect = 1,

        /// <summary>
        /// Failed to create a decoding user on the decoder.
        /// </summary>
        [EnumMember]
        FailedToCreateUser = 2,

        /// <summary>
        /// Decode could not allocate enough resources to fulfil the request.
        /// </summary>
        [EnumMember]
        OutOfResources = 3,

        /// <summary>
        /// The decoder failed to create correct json for communication with decoder.
        /// </summary>
        [EnumMember]
        FailedToCreateJson = 4,

        /// <summary>
        /// Failed to find camera or camera is offline
        /// </summary>
        [EnumMember]
        FailedToFindCamera = 5,

        /// <summary>
        /// Not supported
        /// </summary>
        [EnumMember]
        CameraNotSupported = 6,

        [EnumMember]
        CouldNotFindSupportedResolution = 7,

        // The names the client's decoder service gives the internal and connection errors.
        InternalError = DecoderInternalError,
        CommunicationError = DecoderFailedToConnect
    }
}
