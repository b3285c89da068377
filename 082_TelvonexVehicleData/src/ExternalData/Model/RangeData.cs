using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Represents the data associated with a range, including the start index and the number of elements.
/// </summary>
public class RangeData
{

    /// <summary>
    /// Gets or sets the start index of the range.
    /// </summary>
    [JsonProperty("startIndex")]
    public int StartIndex { get; set; }

    /// <summary>
    /// Gets or sets the number of elements in the range.
    /// </summary>
    [JsonProperty("numberOfElements")]
    public int NumberOfElements { get; set; }
}
