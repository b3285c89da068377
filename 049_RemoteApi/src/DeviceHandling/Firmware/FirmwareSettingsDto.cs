/*
 * Data contract for firmware settings: how often to check for updates, the identity to use and
 * three flags. Three members (the identity, the check interval and the last check time) can be
 * changed after construction. The three flags are fixed once built.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.SystemSettings;

namespace WindowsClientApi.DeviceHandling.Firmware
{
    [DataContract]
    public class FirmwareSettingsDto : Dto
    {
        public FirmwareSettingsDto(CheckForUpdatesInterval checkForUpdatesInterval, 
                                   TelvonexIdentityDto identity, 
                                   bool executeInParallel, 
                                   bool cancelOnError, 
                                   bool isOnline)
        {
            // The isOnline parameter is stored as IsOnlineMode.
            CheckForUpdatesInterval = checkForUpdatesInterval;
            Identity = identity;
            ExecuteInParallel = executeInParallel;
            CancelOnError = cancelOnError;
            IsOnlineMode = isOnline;
        }

        [DataMember]
        public TelvonexIdentityDto Identity { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts as null until assigned.
        /// </summary>
        [DataMember]
        public DateTime? LatestCheckForUpdateTime { get; set; }

        [DataMember]
        public CheckForUpdatesInterval CheckForUpdatesInterval { get; set; }

        [DataMember]
        public bool ExecuteInParallel { get; private set; }

        [DataMember]
        public bool IsOnlineMode { get; private set; }

        [DataMember]
        public bool CancelOnError { get; private set; }
    }
}
