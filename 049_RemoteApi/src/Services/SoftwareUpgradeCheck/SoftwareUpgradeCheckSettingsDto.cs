/*
 * Holds the upgrade-check interval together with the time of the latest update; the interval can
 * be reassigned after construction, while LatestUpdate is fixed by the constructor.
 */
namespace WindowsClientApi.Services.SoftwareUpgradeCheck
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class SoftwareUpgradeCheckSettingsDto : Dto
    {
        /// <summary>
        /// A null latestUpdate is stored as given, and the constructor does not check the Kind of a
        /// supplied value.
        /// </summary>
        public SoftwareUpgradeCheckSettingsDto(CheckForUpgradeIntervalDto checkForUpgradeInterval, DateTime? latestUpdate)
        {
            this.CheckForUpgradeInterval = checkForUpgradeInterval;
            this.LatestUpdate = latestUpdate;
        }

        [DataMember]
        public CheckForUpgradeIntervalDto CheckForUpgradeInterval { get; set; }

        /// <summary>
        /// UTC time
        /// </summary>
        [DataMember]
        public DateTime? LatestUpdate { get; private set; }
    }
}
