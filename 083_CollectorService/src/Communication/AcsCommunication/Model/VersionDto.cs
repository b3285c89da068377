/*
 * Major and minor numbers for the API and the product, read by GetApiVersionAsync.
 */
using System.Text.Json.Serialization;

namespace CollectorService.Communication.AcsCommunication.Model;

public class VersionDto
{
    [JsonConstructor]
    public VersionDto(int major, int minor, int productMajor, int productMinor)
    {
        this.Major = major;
        this.Minor = minor;
        this.ProductMajor = productMajor;
        this.ProductMinor = productMinor;
    }

    /// <summary>
    /// An all-zero version is the fallback when the fetch fails.
    /// </summary>
    public VersionDto() : this(0, 0, 0, 0)
    {
    }

    public int Major { get; }

    public int Minor { get; }

    public int ProductMajor { get; }

    public int ProductMinor { get; }
}
