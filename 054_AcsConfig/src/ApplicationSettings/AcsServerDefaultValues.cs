/*
 * Holds the server's defaults: ports, backup limits, daily job times, discovery switches, recheck
 * intervals and database file locations. Every value is set once and is read-only. Only the
 * friendly name and the database, backup and prerecorded-video paths depend on input: the machine
 * name and the given ILocations.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CA.Core;

using CA.Core.ApplicationSettings;

using CA.Core.Text.FormattingTools;

namespace AcsConfig.ApplicationSettings
{
    public class AcsServerDefaultValues : IServerDefaultValues
    {
        public AcsServerDefaultValues(ILocations locations)
        {
            this.DefaultReverseProxyPort = 443;
            // Taken when the object is built, so a later machine rename is not reflected.
            this.DefaultFriendlyName = Environment.MachineName;
            // Remoting ports are a base plus offsets of 2 and 4 that callers add; the internal
            // reverse proxy port below uses the same base.
            this.DefaultRemotingBasePort = 29200;
            this.DefaultRemotingTcpPortOffset = 2;
            this.DefaultRemotingPortOffset = 4;
            // The backup count defaults to 14 within the allowed range of 1 to 30.
            this.DefaultBackupCount = 14;
            this.MaxBackupCount = 30;
            this.MinBackupCount = 1;
            this.FirmwareUpgradeBatchSize = 40;
            this.IsFirewallConfigured = true;
            // Auto-property initializers run before the constructor body, so
            // ReverseProxyPortInternalOffset is already 48 here: 29200 + 48 = 29248.
            // ReverseProxyPortFallbackOffset is not applied in this class.
            this.DefaultReverseProxyPortInternal = this.DefaultRemotingBasePort + this.ReverseProxyPortInternalOffset;
            // Each instance gets its own list, which readers can modify through the IList.
            this.ObsoleteDeviceModelNames = new List<string> { "VANTA 205", "VANTA 230", "VANTA 250S", "VANTA 262", "VANTA 292", "VANTA P7701" };
            this.IsSeparatingCameraAndAuxDeviceStatusLogs = true;

            // These paths come from the locations passed in, so a data folder override there moves
            // them too; the server folder they use carries no version.
            this.DefaultDatabaseBackupDir = Path.Combine(locations.UnversionedServerApplicationPath, "backup");
            this.DefaultMainDatabasePath = Path.Combine(locations.ServerDatabasesFilePath, "ACS.FDB");
            this.DefaultLogDatabasePath = Path.Combine(locations.ServerDatabasesFilePath, "ACS_LOGS.FDB");
            this.DefaultRecordingDatabasePath = Path.Combine(locations.ServerDatabasesFilePath, "ACS_RECORDINGS.FDB");
            this.DefaultLicenseDatabasePath = Path.Combine(locations.ServerDatabasesFilePath, "LICENSE.FDB");
            this.PublicPrerecordedVideosDirectory = Path.Combine(locations.UnversionedServerApplicationPath, "PrerecordedVideos");
            this.DatabaseServerType = 1;
            this.DatabaseMaxPoolSize = 200;
            // Daily database jobs default to 00:15 and daily device jobs to 01:15, an hour later.
            this.DefaultDailyDatabaseJobsHour = 0;
            this.DefaultDailyDatabaseJobsMinute = 15;
            this.DefaultDailyDeviceJobsHour = 1;
            this.DefaultDailyDeviceJobsMinute = 15;

            // 5353 is the standard multicast DNS port.
            this.DefaultBonjourPort = 5353;
            this.DefaultUseBonjourDiscovery = true;
            this.DefaultUseWebServicesDiscovery = true;
            // Recheck intervals are 30 seconds after an error and 600 seconds (10 minutes) for
            // HTTP status, with 55 seconds between multicast requests.
            this.ErrorStatusRecheckInterval = TimeSpan.FromSeconds(30);
            this.HttpStatusRecheckInterval = TimeSpan.FromSeconds(600);
            this.MulticastRequestInterval = TimeSpan.FromSeconds(55);
            
            this.UseMpeg4ForOnvifDevices = true;
            
            this.DefaultReportPrefix = "AcsSystemReport";
        }

        public int DefaultReverseProxyPort { get; }

        public int DefaultReverseProxyPortInternal { get; }

        /// <summary>
        /// Set by initializers rather than in the constructor, which is what lets the constructor
        /// body read this offset.
        /// </summary>
        public int ReverseProxyPortInternalOffset { get; } = 48;

        public int ReverseProxyPortFallbackOffset { get; } = 50;

        public string DefaultFriendlyName { get; }

        public int DefaultRemotingBasePort { get; }

        public int DefaultRemotingTcpPortOffset { get; }

        public string SsdpServerSearchTarget => "urn:telvonex-com:service:AcsServerDiscovery:1";

        public int DefaultRemotingPortOffset { get; }

        public int DefaultBackupCount { get; }

        public string DefaultDatabaseBackupDir { get; }

        public int DefaultDailyDatabaseJobsHour { get; }

        public int DefaultDailyDatabaseJobsMinute { get; }
        public int MaxBackupCount { get; }

        public int MinBackupCount { get; }

        public string DefaultMainDatabasePath { get; }

        public string DefaultLogDatabasePath { get; }

        public string DefaultRecordingDatabasePath { get; }

        public string DefaultLicenseDatabasePath { get; }

        public int DatabaseServerType { get; }

        public int DatabaseMaxPoolSize { get; }

        public int DefaultBonjourPort { get; }

        public bool DefaultUseBonjourDiscovery { get; }

        public bool DefaultUseWebServicesDiscovery { get; }

        public string PublicPrerecordedVideosDirectory { get; }

        public int FirmwareUpgradeBatchSize { get; }

        public IList<string> ObsoleteDeviceModelNames { get; }

        public int DefaultDailyDeviceJobsHour { get; }

        public int DefaultDailyDeviceJobsMinute { get; }

        public bool IsSeparatingCameraAndAuxDeviceStatusLogs { get; }

        public TimeSpan ErrorStatusRecheckInterval { get; }

        public TimeSpan HttpStatusRecheckInterval { get; }

        public TimeSpan MulticastRequestInterval { get; }

        public bool UseMpeg4ForOnvifDevices { get; }

        public string DefaultReportPrefix { get; }
        
        public bool IsFirewallConfigured { get; }
    }
}
