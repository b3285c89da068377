using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// A server's anonymous data sharing setting was changed.
    /// </summary>
    [DataContract]
    public class ServerTelemetrySettingsEventArgs : ServerEventArgs
    {
        public ServerTelemetrySettingsEventArgs(bool mayShareAnonymousData)
        {
            MayShareAnonymousData = mayShareAnonymousData;
        }

        [DataMember]
        public bool MayShareAnonymousData { get; private set; }
    }
}
