/*
 * Carries a server's upgrade-check interval together with the time of its latest update as a
 * serializable data contract.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.ProgramUpgradeCheck
{
    [DataContract]
    public class ProgramUpgradeCheckSettingsDto : Dto
    {
        public ProgramUpgradeCheckSettingsDto(CheckForUpgradeIntervalDto checkForUpgradeInterval, DateTime? latestUpdate)
        {
            CheckForUpgradeInterval = checkForUpgradeInterval;
            LatestUpdate = latestUpdate;
        }

        [DataMember]
        public CheckForUpgradeIntervalDto CheckForUpgradeInterval { get; set; }

        /// <summary>
        /// Nullable, so the latest update time may be absent; the private setter means only the
        /// constructor assigns it within this class.
        /// </summary>
        [DataMember]
        public DateTime? LatestUpdate { get; private set; }
    }
}
