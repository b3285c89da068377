/*
 * Hardware model name and vendor, nested inside SystemDto.
 */
using System.Text.Json.Serialization;

namespace CollectorService.Communication.AcsCommunication.Model;

public class HardwareDto
{
    /// <summary>
    /// Marks this constructor for JSON deserialization; the parameterless one gives empty strings
    /// for fallbacks.
    /// </summary>
    [JsonConstructor]
    public HardwareDto(string modelName, string vendor)
    {
        this.ModelName = modelName;
        this.Vendor = vendor;
    }

    public HardwareDto() : this(string.Empty, string.Empty)
    {
    }

    public string ModelName { get; }

    public string Vendor { get; }
}
