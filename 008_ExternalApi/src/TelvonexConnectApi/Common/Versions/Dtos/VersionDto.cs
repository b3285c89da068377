/*
 * Wraps the API version as an integer.
 */
namespace ExternalApi.TelvonexConnectApi.Common.Versions.Dtos
{
    public class VersionDto
    {
        public VersionDto(int apiVersion)
        {
            ApiVersion = apiVersion;
        }

        public int ApiVersion { get; }
    }
}
