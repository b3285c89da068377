#pragma warning disable 1591

namespace ExternalApi.AcsApi.Common.Versions.Dtos
{
    /// <summary>
    /// API version alongside the product version.
    /// </summary>
    public class VersionDto
    {
        public VersionDto(int major, int minor, int productMajor, int productMinor)
        {
            Major = major;
            Minor = minor;
            ProductMajor = productMajor;
            ProductMinor = productMinor;
        }

        public int Major { get; }
        public int Minor { get; }
        public int ProductMajor { get; }
        public int ProductMinor { get; }
    }
}
#pragma warning restore 1591
