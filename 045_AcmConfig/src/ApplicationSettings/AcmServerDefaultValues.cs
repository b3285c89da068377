/*
 * Builds a fixed set of server and discovery defaults once, in the constructor, and exposes them
 * as read-only properties through both settings interfaces. The only input is the locations
 * object, whose directories root the database files and backup folder. Build.IsDebug picks which
 * directory is used. Members for features the application does not offer throw
 * NotSupportedException when read, so those properties must not be queried.
 */
using AcmConfig;
using CA.Core;
using CA.Core.ApplicationSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace AcmConfig.ApplicationSettings
{
    public class AcmServerDefaultValues : IServerDefaultValues, IDiscoveryDefaultValues
    {
        /// <summary>
        /// Only one directory property of locations is read, chosen by Build.IsDebug. Every other
        /// value is a constant or comes from the environment.
        /// </summary>
        public AcmServerDefaultValues(ILocations locations)
        {
            // Taken from the machine name at construction time, so a later rename of the machine
            // does not change an existing instance.
            DefaultFriendlyName = Environment.MachineName;
            DefaultTelemetry = true;
            DefaultProxyExceptions = String.Empty;
            DefaultProxyHost = String.Empty;
            // Proxy host, exceptions and credentials start empty, with port 80 preset for when a
            // host is entered.
            DefaultProxyPort = 80;
            DefaultProxyUsername = String.Empty;
            DefaultProxyPassword = String.Empty;
            DefaultProxyType = 2;

            DefaultRemotingBasePort = 55762;

            // 1024 * 1024 = 1,048,576, used both as the array-length limit and the object-graph
            // item limit. Nesting is capped at 200 levels.
            RemotingReaderQuotasMaxArrayLength = 1024 * 1024;
            RemotingReaderQuotasMaxDepth = 200;
            RemotingSerializerMaxItemsInObjectGraph = 1024 * 1024;

            // MinBackupCount and MaxBackupCount give the bounds 1 and 30 around the default of 14.
            // Nothing in this class clamps a value into that range.
            DefaultBackupCount = 14;
            MaxBackupCount = 30;
            MinBackupCount = 1;

            FirmwareUpgradeBatchSize = 40;
            // Builds version 4.40 with the two middle parts null. The last argument is '\0' turned
            // into a one-character string.
            MinimumDeviceFirmwareVersion = new SoftwareVersion("4", "40", null, null, '\0'.ToString(CultureInfo.InvariantCulture));
            // Each instance gets its own new list, so adding to one instance's list does not
            // affect another.
            ObsoleteDeviceModelNames = new List<string> { "TELVONEX 205" };

            // Debug builds keep the three database files and the backup folder beside the running
            // assembly. Other builds put the same file names, such as ADM.FDB, under the
            // unversioned server application path instead.
            if (Build.IsDebug)
            {
                DefaultDatabaseBackupDir = Path.Combine(locations.ApplicationAssemblyDirectory, "backup");
                DefaultMainDatabasePath = Path.Combine(locations.ApplicationAssemblyDirectory, "ADM.FDB");
                DefaultLogDatabasePath = Path.Combine(locations.ApplicationAssemblyDirectory, "ADM_LOGS.FDB");
                DefaultRecordingDatabasePath = Path.Combine(locations.ApplicationAssemblyDirectory, "ADM_RECORDINGS.FDB");
            }
            else
            {
                DefaultDatabaseBackupDir = Path.Combine(locations.UnversionedServerApplicationPath, "backup");
                DefaultMainDatabasePath = Path.Combine(locations.UnversionedServerApplicationPath, "ADM.FDB");
                DefaultLogDatabasePath = Path.Combine(locations.UnversionedServerApplicationPath, "ADM_LOGS.FDB");
                DefaultRecordingDatabasePath = Path.Combine(locations.UnversionedServerApplicationPath, "ADM_RECORDINGS.FDB");
            }

            DatabaseUserName = "SYSDBA";
            DatabasePassword = "masterkey";
            DatabaseServerType = 1;

            // At 00:15 every day
            DefaultDailyDatabaseJobsHour = 0;
            DefaultDailyDatabaseJobsMinute = 15;

            // At 01:15 every day
            DefaultDailyDeviceJobsHour = 1;
            DefaultDailyDeviceJobsMinute = 15;

            DefaultBonjourPort = 5353; // Can't change port because Bonjour services like iTunes depend on this value
            DefaultUseSsdpDiscovery = true;
            DefaultUseBonjourDiscovery = true;
            DefaultUseWebServicesDiscovery = false;
            DefaultDiscoverTelvonexOnvifCameras = false;

            // Recheck timings: 30 seconds after an error status, 600 seconds (10 minutes) between
            // HTTP status checks, and 55 seconds between multicast requests.
            ErrorStatusRecheckInterval = TimeSpan.FromSeconds(30);
            HttpStatusRecheckInterval = TimeSpan.FromSeconds(600);
            MulticastRequestInterval = TimeSpan.FromSeconds(55);

            SsdpServerSearchTarget = "urn:telvonex-com:service:AcmServerDiscovery:1";

            UseMpeg4ForOnvifDevices = false;

            DefaultReportPrefix = "AdmSystemReport";
        }

        /// <summary>
        /// Getter-only auto-properties are assigned once in the constructor and stay fixed for the
        /// life of the instance.
        /// </summary>
        public bool DefaultTelemetry { get; }
        public string DefaultFriendlyName { get; }
        public bool DefaultProxyBypass { get; }
        public string DefaultProxyExceptions { get; }
        public string DefaultProxyHost { get; }
        public int DefaultProxyPort { get; }
        public string DefaultProxyUsername { get; }
        public string DefaultProxyPassword { get; }
        public int DefaultProxyType { get; }
        public int DefaultRemotingBasePort { get; }

        /// <summary>
        /// This getter and the next three throw NotSupportedException instead of returning a
        /// default, so any read of them fails at run time.
        /// </summary>
        public bool DefaultUseMetadataExchange
        {
            get { throw new NotSupportedException("Application doesn't support any developer API"); }
        }

        public bool DefaultUseSsl
        {
            get { throw new NotSupportedException("Application doesn't support any developer API"); }
        }

        public bool DefaultUseWebServices
        {
            get { throw new NotSupportedException("Application doesn't support any developer API"); }
        }

        public int DefaultWebServicePort
        {
            get { throw new NotSupportedException("Application doesn't support any developer API"); }
        }

        public int RemotingReaderQuotasMaxArrayLength { get; }
        public int RemotingReaderQuotasMaxDepth { get; }
        public int RemotingSerializerMaxItemsInObjectGraph { get; }
        public int DefaultBackupCount { get; }
        public string DefaultDatabaseBackupDir { get; }
        public int DefaultDailyDatabaseJobsHour { get; }
        public int DefaultDailyDatabaseJobsMinute { get; }
        public int MaxBackupCount { get; }
        public int MinBackupCount { get; }
        public string DefaultMainDatabasePath { get; }
        public string DefaultLogDatabasePath { get; }
        public string DefaultRecordingDatabasePath { get; }
        public string DatabaseUserName { get; }
        public string DatabasePassword { get; }
        public int DatabaseServerType { get; }
        public int DefaultBonjourPort { get; }
        public bool DefaultUseSsdpDiscovery { get; }
        public bool DefaultUseBonjourDiscovery { get; }
        public bool DefaultUseWebServicesDiscovery { get; }
        public bool DefaultDiscoverTelvonexOnvifCameras { get; }
        public string SsdpServerSearchTarget { get; }
        public int FirmwareUpgradeBatchSize { get; }
        public SoftwareVersion MinimumDeviceFirmwareVersion { get; }
        public IList<string> ObsoleteDeviceModelNames { get; }
        public int DefaultDailyDeviceJobsHour { get; }
        public int DefaultDailyDeviceJobsMinute { get; }
        public TimeSpan ErrorStatusRecheckInterval { get; }
        public TimeSpan HttpStatusRecheckInterval { get; }
        public TimeSpan MulticastRequestInterval { get; }
        public bool UseMpeg4ForOnvifDevices { get; }
        public string DefaultReportPrefix { get; }
        public int DefaultRemotingTcpPortOffset { get; }

        /// <summary>
        /// These six expression-bodied properties throw NotSupportedException on every read, like
        /// the developer-API members above.
        /// </summary>
        public int DefaultRemotingPortOffset => throw new NotSupportedException("Application doesn't support a reverse proxy");
        public int DefaultReverseProxyPort => throw new NotSupportedException("Application doesn't support a reverse proxy");
        public int DefaultReverseProxyPortInternal => throw new NotSupportedException("Application doesn't support a reverse proxy");
        public int ReverseProxyPortFallbackOffset => throw new NotSupportedException("Application doesn't support a reverse proxy");
        public int ReverseProxyPortInternalOffset => throw new NotSupportedException("Application doesn't support a reverse proxy");
        public bool IsFirewallConfigured => throw new NotSupportedException("Application doesn't configure the firewall");
    }
}
