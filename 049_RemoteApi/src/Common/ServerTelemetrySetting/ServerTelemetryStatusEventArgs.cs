using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// A server's telemetry was turned on or off.
    /// </summary>
    [DataContract]
    public class ServerTelemetryStatusEventArgs : ServerEventArgs
    {
        public ServerTelemetryStatusEventArgs(bool isTelemetryEnabled)
        {
            IsTelemetryEnabled = isTelemetryEnabled;
        }

        [DataMember]
        public bool IsTelemetryEnabled { get; private set; }
    }
}
