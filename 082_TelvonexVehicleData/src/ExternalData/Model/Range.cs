using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Represents a range of elements.
/// </summary>
public class Range
{
    /// <summary>
    /// Defaults to the first page of 1000 elements starting at index 0; callers paging further must
    /// replace StartIndex.
    /// </summary>
    public Range()
    {
        RangeData = new RangeData() { StartIndex = 0, NumberOfElements = 1000 };
    }

    /// <summary>
    /// Gets or sets the range data.
    /// </summary>
    [JsonProperty("range")]
    public RangeData? RangeData { get; set; }
}
