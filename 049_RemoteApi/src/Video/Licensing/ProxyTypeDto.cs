using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// None is first, so it is the default for a new configuration.
    /// </summary>
    [DataContract]
    public enum ProxyTypeDto
    {
        [EnumMember]
        None,

        [EnumMember]
        Manual,

        [EnumMember]
        Automatic,
        // The names the licence windows give the same values.
        NoProxy = None,
        Http = Manual
    }
}
