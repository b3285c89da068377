using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Common.ServerTelemetrySetting
{
    /// <summary>
    /// Whether a server may share anonymous usage data.
    /// </summary>
    [DataContract]
    public class TelemetrySettingsDto : Dto
    {
        public TelemetrySettingsDto(Guid serverId, bool mayShareAnonymousData)
            : base(serverId)
        {
            MayShareAnonymousData = mayShareAnonymousData;
        }

        [DataMember]
        public bool MayShareAnonymousData { get; private set; }
    }
}
