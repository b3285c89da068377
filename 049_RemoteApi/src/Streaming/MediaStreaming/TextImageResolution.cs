using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    /// <summary>
    /// Image resolution for text overlay, from smallest to largest.
    /// </summary>
    [DataContract]
    public enum TextImageResolution
    {
        [EnumMember]
        QCif,

        [EnumMember]
        Cif,

        [EnumMember]
        TwoCif,

        [EnumMember]
        TwoCifExp,

        [EnumMember]
        FourCif,

        [EnumMember]
        D1
    }
}
