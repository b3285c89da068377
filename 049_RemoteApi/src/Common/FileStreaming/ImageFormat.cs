namespace WindowsClientApi.Common.FileStreaming
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The format an image is stored in on the server (a map image fetched from an address or sent as data).
    /// </summary>
    [DataContract]
    public enum ImageFormat
    {
        [EnumMember]
        Png,
        [EnumMember]
        Jpeg
    }
}
