using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner
{
    /// <summary>
    /// Defines the "recording actions" possible values
    /// Maps with <see cref="WindowsClientApi.DevicesManagement.Discovery.Private.AddDevices.SiteDesigner.RecordingAction"/>
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerRecordingAction
    {
        /// <summary>
        /// JSON uses the lowercase EnumMember text; the member name itself is not written.
        /// </summary>
        [EnumMember(Value = "motion")]
        Motion,

        [EnumMember(Value = "continuous")]
        Continuous
    }
}
