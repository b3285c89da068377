/*
 * Holds three lists of strings, for online, offline and playing, written to JSON under those short
 * names. Each list starts empty, not null.
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.BFF.Aam.Target.Models
{
    public class DeviceStatusModel
    {
        [JsonPropertyName("online")]
        public List<string> DevicesOnline { get; set; } = [];
        [JsonPropertyName("offline")]
        public List<string> DevicesOffline { get; set; } = [];
        [JsonPropertyName("playing")]
        public List<string> DevicesPlaying { get; set; } = [];
    }
}
