/*
 * Describes one system item by serial, product, model, status and name; it has no constructor
 * arguments, so every property starts at its default and is filled through its public setters.
 */
namespace WindowsClientApi.Services.SystemDescription
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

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
