using System.Runtime.Serialization;

namespace WindowsClientApi.Services.AssetList
{
    /// <summary>
    /// The kind of an asset list entry; the names are written in lower case to the asset list.
    /// </summary>
    [DataContract]
    public enum ProductDto
    {
        [EnumMember]
        server = 0,

        [EnumMember]
        device = 1,

        [EnumMember]
        desktop = 2
    }
}
