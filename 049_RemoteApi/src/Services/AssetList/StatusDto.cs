using System.Runtime.Serialization;

namespace WindowsClientApi.Services.AssetList
{
    /// <summary>
    /// The state of an asset list entry; the names are written in lower case to the asset list.
    /// </summary>
    [DataContract]
    public enum StatusDto
    {
        [EnumMember]
        unknown = 0,

        [EnumMember]
        online = 1,

        [EnumMember]
        offline = 2
    }
}
