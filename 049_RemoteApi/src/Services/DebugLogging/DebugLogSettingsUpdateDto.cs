using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DebugLogging
{
    /// <summary>
    /// Turns a server's verbose debug logs on or off.
    /// </summary>
    [DataContract]
    public class DebugLogSettingsUpdateDto : Dto
    {
        public DebugLogSettingsUpdateDto(bool enableDebugLogs, Guid serverId)
            : base(serverId)
        {
            EnableDebugLogs = enableDebugLogs;
        }

        [DataMember]
        public bool EnableDebugLogs { get; private set; }
    }
}
