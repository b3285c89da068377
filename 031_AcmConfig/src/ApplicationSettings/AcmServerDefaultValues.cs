/*
 * Supplies the fixed defaults for server, database, backup, scheduling and device discovery
 * settings. All of them are computed once in the constructor and exposed through read-only
 * properties. Only the database and backup paths depend on anything outside the class: the build
 * type picks the assembly folder in debug builds and the unversioned server data folder otherwise.
 * Members tied to the developer API throw NotSupportedException instead of returning a default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CA.Core;
using CA.Core.ApplicationSettings;

namespace AcmConfig.ApplicationSettings
{
    public class AcmServerDefaultValues : IServerDefaultValues, IDiscoveryDefaultValues
    {
        /// <summary>
        /// locations is used only here to derive the two database paths and is not stored, so those
        /// paths are fixed once per instance.
        /// </summary>
        public AcmServerDefaultValues(ILocations locations)
        {
            // Defaults to the local machine name, so each server starts out named after its host.
            this.DefaultFriendlyName = Environment.MachineName;
            this.DefaultProxyExceptions = string.Empty;
            this.DefaultProxyHost = string.Empty;
            this.DefaultProxyPort = 80;
            this.DefaultProxyType = 0;
            this.DefaultRemotingBasePort = 55762;
            this.IsMediaEncrypted = true;
            this.RemotingReaderQuotasMaxArrayLength = 1048576;
            this.RemotingReaderQuotasMaxDepth = 200;
            this.RemotingSerializerMaxItemsInObjectGraph = 1048576;

            // The default of 14 backups lies inside the allowed range of 1 to 30 set by the next
            // two lines.
            this.DefaultBackupCount = 14;
            this.MaxBackupCount = 30;
            this.MinBackupCount = 1;

            this.FirmwareUpgradeBatchSize = 40;
            this.MinimumDeviceFirmwareVersion = new SoftwareVersion("4", "40", null, null, "\0");
            // A new list is built per instance, and the property returns that same list by
            // reference.
            this.ObsoleteDeviceModelNames = new List<string> { "TELVONEX 205" };
            this.IsSeparatingCameraAndAuxDeviceStatusLogs = false;

            // Debug builds keep the database and its backup folder beside the binaries. Release
            // builds put both under UnversionedServerApplicationPath, as in ...\P Server\acm.fdb
            // and ...\P Server\backup.
            if(Build.IsDebug)
            {
                this.DefaultDatabaseBackupPath = Path.Combine(locations.ApplicationAssemblyDirectory, "backup");
                this.DefaultDatabasePath = Path.Combine(locations.ApplicationAssemblyDirectory, "acm.fdb");
            }
            else
            {
                this.DefaultDatabaseBackupPath = Path.Combine(locations.UnversionedServerApplicationPath, "backup");
                this.DefaultDatabasePath = Path.Combine(locations.UnversionedServerApplicationPath, "acm.fdb");
            }

            this.DatabaseUserName = "SYSDBA";
            this.DatabasePassword = "masterkey";
            this.DatabaseServerType = 1;
            // The regular expression is anchored at the start, so it matches backup file names
            // that begin with acm_system_ followed by anything.
            this.MainDatabaseBackupFileNamePattern = "^acm_system_.*";
            // Database jobs default to 00:15 and device jobs to 01:15, one hour apart.
            this.DefaultDailyDatabaseJobsHour = 0;
            this.DefaultDailyDatabaseJobsMinute = 15;
            this.DefaultDailyDeviceJobsHour = 1;
            this.DefaultDailyDeviceJobsMinute = 15;

            this.DefaultBonjourPort = 5353;

            this.DefaultUseSsdpDiscovery = true;
            this.DefaultUseBonjourDiscovery = true;
            this.DefaultUseWebServicesDiscovery = false;
            this.DefaultDiscoverTelvonexOnvifCameras = false;
            // Status rechecks default to 30 seconds after an error and 600 seconds (10 minutes)
            // over HTTP, with multicast requests every 55 seconds.
            this.ErrorStatusRecheckInterval = TimeSpan.FromSeconds(30.0);
            this.HttpStatusRecheckInterval = TimeSpan.FromSeconds(600.0);
            this.MulticastRequestInterval = TimeSpan.FromSeconds(55.0);
            this.SsdpServerSearchTarget = "urn:telvonex-com:service:AcmServerDiscovery:1";
            this.UseMpeg4ForOnvifDevices = false;
        }

        public string DefaultFriendlyName { get; }

        /// <summary>
        /// DefaultProxyBypass is never assigned in the constructor, so it reads false.
        /// </summary>
        public bool DefaultProxyBypass { get; }

        public string DefaultProxyExceptions { get; }

        public string DefaultProxyHost { get; }

        public int DefaultProxyPort { get; }

        public int DefaultProxyType { get; }

        public int DefaultRemotingBasePort { get; }

        public bool DefaultUseMetadataExchange
        {
            // The four developer API members throw on every read, so callers must not query them
            // for this application.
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

        public string DefaultDatabaseBackupPath { get; }

        public int DefaultDailyDatabaseJobsHour { get; }

        public int DefaultDailyDatabaseJobsMinute { get; }

        public int MaxBackupCount { get; }

        public int MinBackupCount { get; }

        public string DefaultDatabasePath { get; }

        public string DatabaseUserName { get; }

        public string DatabasePassword { get; }

        public int DatabaseServerType { get; }

        public string MainDatabaseBackupFileNamePattern { get; }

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

        public bool IsSeparatingCameraAndAuxDeviceStatusLogs { get; }

        public TimeSpan ErrorStatusRecheckInterval { get; }

        public TimeSpan HttpStatusRecheckInterval { get; }

        public TimeSpan MulticastRequestInterval { get; }

        public bool UseMpeg4ForOnvifDevices { get; }

        public bool IsMediaEncrypted { get; }
    }
}
