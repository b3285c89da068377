using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.DebugLogging
{
    /// <summary>
    /// A server's debug log settings: whether verbose debug logs are on and whether the server runs with a custom log
    /// configuration file.
    /// </summary>
    [DataContract]
    public class DebugLogSettingsDto : Dto
    {
        public DebugLogSettingsDto(Guid serverId, bool enableDebugLogs, bool isUsingCustomFile)
            : base(serverId)
        {
            EnableDebugLogs = enableDebugLogs;
            IsUsingCustomFile = isUsingCustomFile;
        }

        [DataMember]
        public bool EnableDebugLogs { get; private set; }

        [DataMember]
        public bool IsUsingCustomFile { get; private set; }
    }
}
