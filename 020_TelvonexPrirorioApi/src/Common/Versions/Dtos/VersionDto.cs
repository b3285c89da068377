/*
 * Immutable major and minor version pair returned by IVersionFacade.GetApiVersionAsync; no range
 * is enforced on either number.
 */
namespace Telvonex.PrirorioApi.Common.Versions.Dtos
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
