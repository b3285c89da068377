/*
 * Start index and element count, serialized as startIndex and numberOfelements inside Range.
 */
using Newtonsoft.Json;

namespace Lpr.Plugin.ExternalData
{
    public class RangeData
    {
        [JsonProperty("startIndex")]
        public int StartIndex { get; set; }

        [JsonProperty("numberOfelements")]
        public int NumberOfelements { get; set; }
    }
}
