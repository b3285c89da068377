/*
 * Server identity and process details: a Guid id, name, version string and process start time kept
 * as a string. Guid is written as global::System.Guid because the enclosing
 * ExternalApi.HealthMonitoringApi.System namespace would otherwise capture the name System.
 */
namespace ExternalApi.HealthMonitoringApi.System.Dto
{
    public class SystemInfoDto
    {
        public SystemInfoDto(global::System.Guid serverId, string serverName, string version, string processStartTime)
        {
            ServerId = serverId;
            ServerName = serverName;
            Version = version;
            ProcessStartTime = processStartTime;
        }

        public global::System.Guid ServerId { get; }
        public string ServerName { get; }
        public string Version { get; }
        public string ProcessStartTime { get; }
    }
}
