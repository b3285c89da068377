/*
 * Immutable major and minor number pair returned by the version facade. The constructor does not
 * range-check either value.
 */
namespace ExternalApi.PrirorioApi.Common.Versions.Dtos
{
    public class VersionDto
    {
        public VersionDto(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; }
        public int Minor { get; }
    }
}
