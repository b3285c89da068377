using System.Runtime.Serialization;

namespace WindowsClientApi.Services.WebPageFeatures.Dtos
{
    /// <summary>
    /// A parameter of a web page action: one of a list of options, or a number in a range.
    /// </summary>
    [DataContract]
    [KnownType(typeof(WebPageFeatureEnumParameterDto))]
    [KnownType(typeof(WebPageFeatureRangeParameterDto))]
    public abstract class WebPageFeatureParameterDto
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
