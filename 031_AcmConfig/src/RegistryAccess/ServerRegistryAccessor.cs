/*
 * Serves the server's admin settings from the local-machine registry by two routes. A shared
 * RegistryAccessor, built once in the constructor, answers a few read-only settings: database
 * type, device job times, upgrade jobs, Bonjour port, transaction warning and the recheck
 * intervals. All other getters and every setter open a fresh root through GetLocalMachineRoot,
 * whose create-or-open choice comes from the writable flag, and dispose it after one access. Some
 * members throw NotSupportedException and two return null without reading anything. Values are
 * passed through unchanged, except that a proxy port of 0 reads as null and the second-based
 * intervals become TimeSpans.
 */
namespace AcmConfig.RegistryAccess
{
    using CA.Core.ApplicationSettings;
    using CA.Core.RegistryAccess;
    using Microsoft.Win32;
    using WindowsClientApi.Common.RegistryAccess.Acm;
    using System;

    /// <summary>
    /// Callers of IServerAdminSettings must avoid the members that throw NotSupportedException on
    /// this implementation.
    /// </summary>
    public class ServerRegistryAccessor : IServerAdminSettings
    {
        /// <summary>
        /// Set once in the constructor. Only GetLocalMachineRoot reads it, to decide whether the
        /// root key is created or only opened. The shared registryAccessor ignores it.
        /// </summary>
        private readonly bool writable;
        /// <summary>
        /// Used only by getters; nothing in this class writes through it.
        /// </summary>
        private readonly IRegistryAccessor registryAccessor;

        public ServerRegistryAccessor(bool writable = true)
        {
            this.writable = writable;
            // Runs before the shared accessor is built, and therefore before any method below
            // calls RegistryHelper. Each new instance runs it again.
            RegistryHelper.Initialize(true);
            // Uses the 64-bit view of the local machine, the same view that GetLocalMachineRoot
            // uses.
            registryAccessor = new RegistryAccessor(RegistryHive.LocalMachine, RegistryView.Registry64,
                AcmServerRegistryKeys.ServerRegistryRootPath);
        }

        /// <summary>
        /// Reads through a fresh root from GetLocalMachineRoot. The device-job hour and minute
        /// below read through the shared accessor instead.
        /// </summary>
        public int? GetDailyDatabaseJobsHour()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.DailyDatabaseJobsHour);
            }
        }

        public int? GetDailyDatabaseJobsMinute()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.DailyDatabaseJobsMinute);
            }
        }


        /// <summary>
        /// Goes through the shared accessor, so the writable flag has no effect on this read.
        /// </summary>
        public int? GetDatabaseServerType()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseServerType);
        }

        public int? GetDailyDeviceJobsHour()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DailyDeviceJobsHour);
        }

        public int? GetDailyDeviceJobsMinute()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DailyDeviceJobsMinute);
        }

        public int? GetPortNumberBase()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.PortNumberKey);
            }
        }

        public bool? GetIsMediaEncrypted()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetBoolean(AcmServerRegistryKeys.UseMediaEncryptionKey);
            }
        }

        /// <summary>
        /// The write goes through a root from GetLocalMachineRoot, the same route the matching
        /// getter reads from.
        /// </summary>
        public void SetPortNumberBase(int port)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.PortNumberKey, port);
            }
        }

        public string GetServerFriendlyName()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetString(AcmServerRegistryKeys.ServerFriendlyNameKey);
            }
        }

        public void SetServerFriendlyName(string serverFriendlyName)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ServerFriendlyNameKey, serverFriendlyName);
            }
        }

        public int? GetReaderQuotasMaxArrayLength()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey);
            }
        }

        public void SetReaderQuotasMaxArrayLength(int readerQuotasMaxArrayLength)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey, readerQuotasMaxArrayLength);
            }
        }

        public int? GetReaderQuotasMaxDepth()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.ReaderQuotasMaxDepthKey);
            }
        }

        public void SetReaderQuotasMaxDepth(int readerQuotasMaxDepth)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ReaderQuotasMaxDepthKey, readerQuotasMaxDepth);
            }
        }

        public int? GetSerializerMaxItemsInObjectGraph()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.SerializerMaxItemsInObjectGraphKey);
            }
        }

        public void SetSerializerMaxItemsInObjectGraph(int serializerMaxItemsInObjectGraph)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.SerializerMaxItemsInObjectGraphKey, serializerMaxItemsInObjectGraph);
            }
        }

        public int? GetProxyType()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.ProxyTypeKey);
            }
        }

        public void SetProxyType(int proxyType)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ProxyTypeKey, proxyType);
            }
        }

        public string GetProxyHost()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetString(AcmServerRegistryKeys.ProxyHostKey);
            }
        }

        public void SetProxyHost(string proxyHost)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ProxyHostKey, proxyHost);
            }
        }

        public int? GetProxyPort()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                var proxyPort = lmRoot.GetInteger(AcmServerRegistryKeys.ProxyPortKey);
                // Maps a stored 0 to null. For example, 0 gives null and 8080 gives 8080. A null
                // from GetInteger compares unequal to 0 and passes through as null.
                return proxyPort == 0 ? null : proxyPort;
            }
        }

        public void SetProxyPort(int proxyPort)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                // The value is stored as given. Storing 0 therefore reads back as null through
                // GetProxyPort.
                lmRoot.Set(AcmServerRegistryKeys.ProxyPortKey, proxyPort);
            }
        }

        public string GetProxyExceptions()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetString(AcmServerRegistryKeys.ProxyExceptionKey);
            }
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.ProxyExceptionKey, proxyExceptions);
            }
        }

        public bool? GetProxyBypassLocals()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetBoolean(AcmServerRegistryKeys.ProxyBypassLocalsKey);
            }
        }

        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                // Written through a fresh root, like the other proxy setters.
                lmRoot.Set(AcmServerRegistryKeys.ProxyBypassLocalsKey, proxyBypassLocals);
            }
        }

        public int? GetBackupCount()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.BackupCountKey);
            }
        }

        /// <summary>
        /// The count is written as given; this method does no range check.
        /// </summary>
        public void SetBackupCount(int backupCount)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.BackupCountKey, backupCount);
            }
        }

        public string GetBackupDirectory()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetString(AcmServerRegistryKeys.BackupDirKey);
            }
        }

        public void SetBackupDirectory(string backupDirectory)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.BackupDirKey, backupDirectory);
            }
        }

        public bool? GetUseWebServices()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetBoolean(AcmServerRegistryKeys.UseWebServicesKey);
            }
        }

        /// <summary>
        /// Written through a root from GetLocalMachineRoot, which creates or only opens the key
        /// depending on the writable flag.
        /// </summary>
        public void SetUseWebServices(bool value)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.UseWebServicesKey, value);
            }
        }

        public bool? GetUseSsl()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetBoolean(AcmServerRegistryKeys.UseSslKey);
            }
        }

        public void SetUseSsl(bool value)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.UseSslKey, value);
            }
        }

        public bool? GetUseMetadataExchange()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetBoolean(AcmServerRegistryKeys.UseMetadataExchangeKey);
            }
        }

        public void SetUseMetadataExchange(bool value)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.UseMetadataExchangeKey, value);
            }
        }

        public int? GetWebServicePort()
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                return lmRoot.GetInteger(AcmServerRegistryKeys.WebServicePortKey);
            }
        }

        public void SetWebServicePort(int port)
        {
            using (var lmRoot = GetLocalMachineRoot())
            {
                lmRoot.Set(AcmServerRegistryKeys.WebServicePortKey, port);
            }
        }

        /// <summary>
        /// Both the getter and the setter for this port throw NotSupportedException, so neither can
        /// be used on this implementation.
        /// </summary>
        public int? GetRtspOverHttpPort()
        {
            throw new NotSupportedException();
        }

        public void SetRtspOverHttpPort(int port)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read through the shared accessor.
        /// </summary>
        public int? GetNumberOfParallelUpgradeJobs()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.NumberOfParallelUpgradeJobsKey);
        }

        /// <summary>
        /// These URL getters throw NotSupportedException rather than returning null.
        /// </summary>
        public string GetLicensePortalUrlRoot() => throw new NotSupportedException();

        public string GetLicensePortalPublicUrl() => throw new NotSupportedException();

        public string GetSiteDesignerUrl() => throw new NotSupportedException();

        public int? GetBonjourPort()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.BonjourPortKey);
        }

        /// <summary>
        /// The third-party device, mocked model, developer license, snapshot cache and preferred
        /// drives members also throw NotSupportedException.
        /// </summary>
        public bool? GetAllowUnsupportedThirdPartyDevices() => throw new NotSupportedException();

        public string GetMockedNvrModel() => throw new NotSupportedException();

        public bool? GetAddDeveloperLicense() => throw new NotSupportedException();

        public int? GetDeveloperLicenseChannels() => throw new NotSupportedException();

        /// <summary>
        /// Returns null without touching the registry. GetInvalidRecordingStorageDrives below does
        /// the same.
        /// </summary>
        public string GetDefaultRecordingStorageDrive()
        {
            return null;
        }

        public string GetInvalidRecordingStorageDrives()
        {
            return null;
        }

        /// <summary>
        /// Read through the shared accessor and returned unchanged.
        /// </summary>
        public int? GetNumberOfTransactionsForWarning()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseTransactionsForWarningKey);
        }

        /// <summary>
        /// The three recheck and request intervals are stored as whole seconds and converted by
        /// GetTimeSpanFromSeconds.
        /// </summary>
        public TimeSpan? GetErrorStatusRecheckInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.ErrorStatusRecheckIntervalKey);
        }

        public TimeSpan? GetHttpStatusRecheckInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.HttpStatusRecheckIntervalKey);
        }

        public TimeSpan? GetMulticastRequestInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.MulticastRequestIntervalKey);
        }

        public bool GetUseSnapshotCache() => throw new NotSupportedException();

        public string GetPreferredSelectedDrives() => throw new NotSupportedException();

        /// <summary>
        /// Builds a fresh accessor for each call; the caller disposes it through its using block.
        /// When writable is true, the root comes from CreateRegistryKey. Otherwise it comes from
        /// OpenRegistryKey, which is passed false. Both use the 64-bit local-machine view and the
        /// server root path segments.
        /// </summary>
        private OldRegistryAccessor GetLocalMachineRoot()
        {
            var root = writable
                ? RegistryHelper.CreateRegistryKey(
                    RegistryHive.LocalMachine,
                    RegistryView.Registry64,
                    AcmServerRegistryKeys.ServerRegistryRootPathSegments())
                : RegistryHelper.OpenRegistryKey(
                    RegistryHive.LocalMachine,
                    RegistryView.Registry64,
                    AcmServerRegistryKeys.ServerRegistryRootPathSegments(),
                    false);

            return new OldRegistryAccessor(root, true);
        }

        /// <summary>
        /// Reads an integer number of seconds through the shared accessor. For example, 90 gives a
        /// TimeSpan of 00:01:30, and a missing (null) value stays null.
        /// </summary>
        private TimeSpan? GetTimeSpanFromSeconds(string valueAddress)
        {
            var value = registryAccessor.GetInteger(valueAddress);
            // The cast to TimeSpan? gives both branches of the conditional a common type, since
            // null alone has none. The null check runs first, so the cast to double never sees a
            // null.
            return value == null ? (TimeSpan?) null : TimeSpan.FromSeconds((double) value);
        }
    }
}
