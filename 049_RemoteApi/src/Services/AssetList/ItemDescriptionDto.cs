namespace WindowsClientApi.Services.AssetList
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// One entry of the asset list.
    /// </summary>
    [DataContract]
    public class ItemDescriptionDto : Dto
    {
        [DataMember]
        public string Serial { get; set; }

        [DataMember]
        public ProductDto Product { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public StatusDto Status { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
