namespace WindowsClientApi.VideoSourceHandling.LiveViewStreaming
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Whether a camera's live view can be streamed now.
    /// </summary>
    [DataContract]
    public enum CameraLiveViewAvailabilityDto
    {
        [EnumMember]
        Available,
        [EnumMember]
        Unavailable,

        // Why live view is unavailable, as the stream views tell the user.
        [EnumMember]
        NotSupported,

        [EnumMember]
        Inactive,

        [EnumMember]
        RemoteInactive
    }
}
