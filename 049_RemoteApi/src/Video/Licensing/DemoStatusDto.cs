using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Licensing
{
    /// <summary>
    /// NotSet is first, so a default value reads as NotSet.
    /// </summary>
    [DataContract]
    public enum DemoStatusDto {
        [EnumMember]
        NotSet,

        [EnumMember]
        NotExpired,

        [EnumMember]
        Expired,
        // The names the licence windows give the same values.
        Init = NotSet,
        Start = NotExpired,
        Active = NotExpired,
        Timeout = Expired
    }
}
