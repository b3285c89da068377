/*
 * Paging body posted with list requests; the constructor fixes it to 1000 elements starting at
 * index 0.
 */
using Newtonsoft.Json;

namespace Lpr.Plugin.ExternalData
{
    public class Range
    {
        public Range()
        {
            RangeData = new RangeData
            {
                StartIndex = 0,
                NumberOfelements = 1000
            };
        }

        [JsonProperty("range")]
        public RangeData RangeData { get; set; }
    }
}
