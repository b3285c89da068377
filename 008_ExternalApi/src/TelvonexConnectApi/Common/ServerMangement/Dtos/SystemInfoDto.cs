/*
 * System name and version, both kept as plain strings.
 */
namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos
{
    public class SystemInfoDto
    {
        public SystemInfoDto(string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }
        public string Version { get; }
    }
}
