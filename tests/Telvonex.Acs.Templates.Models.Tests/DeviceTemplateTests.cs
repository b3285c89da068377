using System.Linq;
using Newtonsoft.Json;
using Xunit;

namespace Telvonex.Acs.Templates.Models.Tests
{
    public class DeviceTemplateTests
    {
        private const string Profile = "{\"resolution\":\"1920x1080\",\"50HzFps\":25,\"60HzFps\":30,\"zipStream\":{\"strength\":\"30\",\"profile\":\"classic\"}}";

        private static string Template(string profiles) =>
            "{\"deviceModel\":\"M3045-V\",\"captureModeProfiles\":[{\"captureMode\":\"2MP\",\"streamingProfiles\":" + profiles + "}]}";

        [Fact]
        public void Template_IsReadFromItsJsonNames()
        {
            var template = JsonConvert.DeserializeObject<DeviceTemplate>(
                Template("{\"high\":" + Profile + ",\"medium\":" + Profile + ",\"low\":{\"resolution\":\"640x360\",\"zipStream\":{}}}"));

            Assert.Equal("M3045-V", template.DeviceModel);
            var mode = template.CaptureModeProfiles.Single();
            Assert.Equal("2MP", mode.CaptureMode);
            Assert.Null(mode.ViewAreaStreamingProfiles);
            Assert.Equal("1920x1080", mode.StreamingProfiles.High.Resolution);
            Assert.Equal(25, mode.StreamingProfiles.High.FiftyHzFps);
            Assert.Equal(30, mode.StreamingProfiles.High.SixtyHzFps);
            Assert.Equal("classic", mode.StreamingProfiles.Medium.ZipStream.Profile);
            Assert.Equal(0, mode.StreamingProfiles.Low.FiftyHzFps);
            Assert.Null(mode.StreamingProfiles.Low.ZipStream.Strength);
        }

        [Theory]
        [InlineData("{\"captureModeProfiles\":[]}")]
        [InlineData("{\"deviceModel\":null,\"captureModeProfiles\":[]}")]
        [InlineData("{\"deviceModel\":\"M3045-V\",\"captureModeProfiles\":[{\"captureMode\":\"2MP\",\"streamingProfiles\":{\"high\":" + Profile + ",\"medium\":" + Profile + "}}]}")]
        [InlineData("{\"deviceModel\":\"M3045-V\",\"captureModeProfiles\":[{\"captureMode\":\"2MP\",\"streamingProfiles\":{\"high\":" + Profile + ",\"medium\":" + Profile + ",\"low\":{\"resolution\":\"640x360\"}}}]}")]
        public void MissingRequiredMember_IsRefused(string json)
        {
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<DeviceTemplate>(json));
        }
    }
}
