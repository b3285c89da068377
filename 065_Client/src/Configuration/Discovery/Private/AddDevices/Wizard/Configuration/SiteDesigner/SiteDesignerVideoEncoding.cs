using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Defines the "encodings" possible values
    /// Maps with <see cref="WindowsClientApi.DevicesManagement.Discovery.Private.AddDevices.SiteDesigner.VideoEncoding"/>
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerVideoEncoding
    {
        /// <summary>
        /// Serialized as the EnumMember text, e.g. H264 becomes "H.264", by the string enum
        /// converter.
        /// </summary>
        [EnumMember(Value = "H.264")]
        H264,

        [EnumMember(Value = "H.265")]
        H265
    }
}
