/*
 * Describes a server system by id, name, display version and hardware details; the constructor
 * stores the values as given without checks, so any may be null.
 */
namespace ExternalApi.AcsApi.Common.ServerManagement.Dtos
{
    public class SystemDto
    {
        public SystemDto(string id, string name, string serverDisplayVersion, HardwareDto hardware)
        {
            Id = id;
            Name = name;
            ServerDisplayVersion = serverDisplayVersion;
            Hardware = hardware;
        }

        public string Id { get; }

        public string Name { get; }

        public string ServerDisplayVersion { get; }

        public HardwareDto Hardware { get; }
    }
}
