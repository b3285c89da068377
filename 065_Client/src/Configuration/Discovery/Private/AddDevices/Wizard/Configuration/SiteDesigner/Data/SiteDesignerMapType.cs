/*
 * Serializes the map kind to JSON as text, not a number, through StringEnumConverter. Each
 * EnumMember value sets the string written and read, which here matches the member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.SiteDesigner.Data
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SiteDesignerMapType
    {
        [EnumMember(Value = "FloorPlan")]
        FloorPlan,
        
        [EnumMember(Value = "Map")]
        Map
    }
}
