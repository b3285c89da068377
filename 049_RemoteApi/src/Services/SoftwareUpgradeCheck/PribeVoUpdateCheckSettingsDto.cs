namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// A server's PribeVo update check settings and when a check last ran.
    /// </summary>
    [DataContract]
    public class PribeVoUpdateCheckSettingsDto : Dto
    {
        public PribeVoUpdateCheckSettingsDto(CheckForPribeVoUpdateIntervalDto checkForPribeVoUpdateInterval, DateTime? latestUpdate)
        {
            this.CheckForPribeVoUpdateInterval = checkForPribeVoUpdateInterval;
            this.LatestUpdate = latestUpdate;
        }

        [DataMember]
        public CheckForPribeVoUpdateIntervalDto CheckForPribeVoUpdateInterval { get; private set; }

        [DataMember]
        public DateTime? LatestUpdate { get; private set; }
    }
}
