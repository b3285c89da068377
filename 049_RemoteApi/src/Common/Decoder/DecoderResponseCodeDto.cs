namespace WindowsClientApi.Common.Decoder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Why a decoder could not present (part of) what it was sent.
    /// </summary>
    [DataContract]
    public enum DecoderResponseCodeDto
    {
        [EnumMember]
        InternalError,

        [EnumMember]
        CommunicationError,

        [EnumMember]
        FailedToCreateUser,

        [EnumMember]
        OutOfResources,

        [EnumMember]
        FailedToFindCamera,

        [EnumMember]
        CameraNotSupported,

        [EnumMember]
        CouldNotFindSupportedResolution,

        [EnumMember]
        MuschaMaxStreamsReached,

        [EnumMember]
        MuschaStreamNotAllowed,

        [EnumMember]
        MuschaStreamIsUnlicensed,

        [EnumMember]
        MuschaMaxStreamsPermitted,

        [EnumMember]
        MuschaCameraMissingCredentials,

        [EnumMember]
        MuschaMaxVideoSources
    }
}
