/*
 * Wraps a start index and element count under the JSON key "range".
 */
using System.Text.Json.Serialization;

namespace Lannetor.Component.Core.Shared.Dto;

public class RangeWrapperDto
{
    [JsonPropertyName("range")]
    public RangeData Range { get; set; } = new();
    
    public class RangeData
    {
        [JsonPropertyName("startIndex")]
        public int StartIndex { get; set; }

        /// <summary>
        /// Unset, the count is int.MaxValue and the start index is 0.
        /// </summary>
        [JsonPropertyName("numberOfElements")]
        public int NumberOfElements { get; set; } = int.MaxValue;
    }
}
