/*
 * Two enums are written to and read from JSON as strings through StringEnumConverter, with
 * EnumMember setting the text. Motion becomes "motion", and H264 becomes "H.264", a spelling that
 * cannot be a C# identifier.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerRecordingAction
    {
        [EnumMember(Value = "motion")] Motion,

        [EnumMember(Value = "continuous")] Continuous
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerVideoEncoding
    {
        [EnumMember(Value = "H.264")] H264,
        [EnumMember(Value = "H.265")] H265
    }
}
