/*
 * Server system information read by GetSystemInformationAsync. The properties are get-only, so the
 * attributed constructor is the one used for deserialization.
 */
using System.Text.Json.Serialization;

namespace CollectorService.Communication.AcsCommunication.Model;

public class SystemDto
{
    [JsonConstructor]
    public SystemDto(string id, string name, string serverDisplayVersion, HardwareDto hardware, string timeZone)
    {
        this.Id = id;
        this.Name = name;
        this.ServerDisplayVersion = serverDisplayVersion;
        this.Hardware = hardware;
        this.TimeZone = timeZone;
    }

    /// <summary>
    /// Fallback for a failed fetch: empty strings and an empty HardwareDto, so Hardware is not null
    /// in the fallback.
    /// </summary>
    public SystemDto()
        : this(string.Empty, string.Empty, string.Empty, new HardwareDto(), string.Empty)
    {
    }

    public string Id { get; }

    public string Name { get; }

    public string ServerDisplayVersion { get; }

    public HardwareDto Hardware { get; }

    public string TimeZone { get; }
}
