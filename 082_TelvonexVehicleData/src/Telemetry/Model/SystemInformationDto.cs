namespace Telvonex.Vehicle.Data.Telemetry.Model {
    /// <summary>
    /// Response object from the ACS server with the system information
    /// </summary>
    public class SystemInformationDto {
        /// <summary>
        /// Version string of the ACS server, stored as its display version in the telemetry
        /// configuration.
        /// </summary>
        public SystemInformationDto(string serverDisplayVersion) {
            ServerDisplayVersion = serverDisplayVersion;
        }

        public string ServerDisplayVersion { get; }
    }
}
