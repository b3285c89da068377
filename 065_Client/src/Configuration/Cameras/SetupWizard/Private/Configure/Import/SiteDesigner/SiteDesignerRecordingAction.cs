/*
 * Site designer recording actions, written to and read from JSON as the strings motion and
 * continuous.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.SiteDesigner {
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerRecordingAction {
        [EnumMember(Value = "motion")]
        Motion,

        [EnumMember(Value = "continuous")]
        Continuous
    }
}
