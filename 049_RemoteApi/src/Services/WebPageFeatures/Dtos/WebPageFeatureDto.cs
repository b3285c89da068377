using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    /// <summary>
    /// A feature of a web page: an action, or a group of features.
    /// </summary>
    [DataContract]
    [KnownType(typeof(WebPageFeatureActionDto))]
    [KnownType(typeof(WebPageFeatureGroupDto))]
    public abstract class WebPageFeatureDto : Dto
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Tooltip { get; set; }
    }
}
