using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// Whether a server's telemetry is on.
    /// </summary>
    [DataContract]
    public class TelemetryStatusDto : Dto
    {
        public TelemetryStatusDto(Guid serverId, bool isTelemetryEnabled)
            : base(serverId)
        {
            IsTelemetryEnabled = isTelemetryEnabled;
        }

        [DataMember]
        public bool IsTelemetryEnabled { get; private set; }
    }
}
