/*
 * JSON-bound transcoding settings: redaction settings for the frame processor and the target video
 * format, with the format serialized as its enum name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using AcsCore.FrameProcessing;

namespace AcsCore.Transcoding
{
    [JsonObject]
    public class TranscodingConfiguration
    {
        [JsonProperty]
        public VideoRedactionConfiguration VideoRedactionConfiguration { get; set; }

        [JsonProperty]
        [JsonConverter(typeof(StringEnumConverter))]
        public TranscodingVideoEncodingFormat VideoEncodingFormat { get; set; }
    }
}
