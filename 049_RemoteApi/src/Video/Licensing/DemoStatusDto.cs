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
        Expired
    }
}
