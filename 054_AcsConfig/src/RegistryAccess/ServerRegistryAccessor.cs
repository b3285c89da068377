/*
 * Reads and writes server settings in the local-machine registry and derives the server's incoming
 * port numbers from a base port. Values go through one of three routes. Two are long-lived
 * accessors: one fixed to the 64-bit view of the server root path, one for the Schannel TLS
 * values. The third is a per-call OldRegistryAccessor that GetLocalMachineRoot opens on a company-
 * and product-specific path and a using declaration disposes. Each getter/setter pair shown here
 * reads and writes its value through the same route, so moving a value means changing both sides.
 * The port properties combine the stored base port with fixed offsets and defaults from
 * SettingsService.
 */
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;
using CA.Core.RegistryAccess.Configuration;
using Microsoft.Win32;
using ServerValueNames = WindowsClientApi.Common.RegistryAccess.Acs.AcsServerRegistryKeys;

namespace AcsConfig.RegistryAccess
{
    /// <summary>
    /// Both interfaces live on one object, so the port properties reuse GetPortNumberBase and see
    /// the same writable mode chosen at construction.
    /// </summary>
    public class ServerRegistryAccessor : IServerAdminSettings, IIncomingPortsSettings
    {
        /// <summary>
        /// Supplies the company and product names that form the per-product key path on every
        /// GetLocalMachineRoot call.
        /// </summary>
        private readonly IProductInformation productInformation;
        /// <summary>
        /// Only GetLocalMachineRoot consults this, choosing between creating the per-product key
        /// and just opening it. Setters that use the long-lived accessors ignore it.
        /// </summary>
        private readonly bool writable;
        /// <summary>
        /// Bound once to the server root path in the 64-bit view, independent of the OS bitness
        /// check that GetLocalMachineRoot applies.
        /// </summary>
        private readonly IRegistryAccessor registryAccessor;
        /// <summary>
        /// Separate root for the Schannel values; only the two TLS 1.1 getters use it.
        /// </summary>
        private readonly IRegistryAccessor schannelRegistryAccessor;

        /// <summary>
        /// writable defaults to true, so a plain construction lets GetLocalMachineRoot create the
        /// per-product key on first use, even from a getter.
        /// </summary>
        public ServerRegistryAccessor(IProductInformation productInformation, bool writable = true)
        {
            this.productInformation = productInformation;
            this.writable = writable;

            // Called before the accessors are created and before any GetLocalMachineRoot call can
            // use RegistryHelper.
            RegistryHelper.Initialize(true);

            // Both accessors hard-code RegistryView.Registry64, while per-product keys follow
            // DetermineRegistryView, so on a 32-bit OS the two routes read different views.
            registryAccessor = new CA.Core.RegistryAccess.RegistryAccessor(RegistryHive.LocalMachine, RegistryView.Registry64, AcsServerRegistryKeys.ServerRegistryRootPath);
            schannelRegistryAccessor = new CA.Core.RegistryAccess.RegistryAccessor(RegistryHive.LocalMachine, RegistryView.Registry64, SchannelRegistryKeys.SchannelRegistryRootPath);
        }

        //********************************************************
        // IServerAdminSettings Implementation
        //********************************************************
        public int? GetDailyDatabaseJobsHour()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // Opens and disposes the per-product key on every call, so hour and minute are read
            // through two separate openings, not one snapshot.
            return registry.GetInteger(AcsServerRegistryKeys.DailyDatabaseJobsHour);
        }

        public int? GetDailyDatabaseJobsMinute()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            return registry.GetInteger(AcsServerRegistryKeys.DailyDatabaseJobsMinute);
        }

        public int? GetDatabaseServerType()
        {
            // Unlike the database job hour and minute above, the server type and pool size are
            // read from the fixed server root.
            return registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseServerType);
        }

        public int? GetDatabaseMaxPoolSize()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseMaxPoolSize);
        }

        public int? GetDailyDeviceJobsHour()
        {
            // The device job schedule lives on the fixed root while the database job schedule
            // lives on the per-product key; keep both in mind when moving schedule values.
            return registryAccessor.GetInteger(AcsServerRegistryKeys.DailyDeviceJobsHour);
        }

        public int? GetDailyDeviceJobsMinute()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.DailyDeviceJobsMinute);
        }

        public string GetCaCertificateId()
        {
            return registryAccessor.GetString(AcsServerRegistryKeys.CaCertificateId);
        }

        public void SetCaCertificateId(string caCertificateId)
        {
            // Writes through the long-lived accessor, so it goes ahead even when this instance was
            // built with writable false.
            registryAccessor.Set(AcsServerRegistryKeys.CaCertificateId, caCertificateId);
        }

        public void SetIsResetCertificateAuthorityRequested(bool isResetCertificateAuthorityRequested)
        {
            registryAccessor.Set(AcsServerRegistryKeys.IsResetCertificateAuthorityRequested, isResetCertificateAuthorityRequested);
        }

        public bool? GetIsResetCertificateAuthorityRequested()
        {
            // The nullable result is passed on unchanged, so callers decide what a null means.
            return registryAccessor.GetBoolean(AcsServerRegistryKeys.IsResetCertificateAuthorityRequested);
        }


        /// <summary>
        /// THIS IS DEPRECATED FEATURE!
        /// Return value of this method doesn't reflect actual DB transaction count -> Only registry configuration for setting value to config utility.
        /// </summary>
        public int? GetNumberOfTransactionsForWarning()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.DatabaseTransactionsForWarningKey);
        }

        public bool? GetRebootRequired()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // Read through the per-product key, as SetRebootRequired writes it, so both sides see
            // the same value.
            return registry.GetBoolean(AcsServerRegistryKeys.RebootRequiredKey);
        }

        public bool? GetIsFirewallConfigured()
        {
            return registryAccessor.GetBoolean(AcsServerRegistryKeys.IsFirewallConfiguredKey);
        }

        public void SetIsFirewallConfigured(bool permissionToAddFirewallRules)
        {
            // The caller's flag is stored under the same key that GetIsFirewallConfigured reads,
            // whatever the parameter is named.
            registryAccessor.Set(AcsServerRegistryKeys.IsFirewallConfiguredKey, permissionToAddFirewallRules);
        }

        public int? GetPortNumberBase()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // MainHttpPort calls this on every read, so a stored value here overrides the default
            // base port there.
            return registry.GetInteger(AcsServerRegistryKeys.PortNumberKey);
        }

        public int? GetReverseProxyPort()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // The public reverse proxy port uses the per-product key while the internal one uses
            // the fixed root; their setters follow the same split.
            return registry.GetInteger(AcsServerRegistryKeys.ReverseProxyPortKey);
        }

        public int? GetReverseProxyPortInternal()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.ReverseProxyPortInternalKey);
        }

        public void SetRebootRequired(bool value)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(AcsServerRegistryKeys.RebootRequiredKey, value);
        }

        public void SetPortNumberBase(int port)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // Nothing is cached, so MainHttpPort picks up the new base on its next read.
            registry.Set(AcsServerRegistryKeys.PortNumberKey, port);
        }

        public void SetReverseProxyPort(int port)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(AcsServerRegistryKeys.ReverseProxyPortKey, port);
        }

        public void SetReverseProxyPortInternal(int port)
        {
            registryAccessor.Set(AcsServerRegistryKeys.ReverseProxyPortInternalKey, port);
        }

        public string GetServerFriendlyName()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            return registry.GetString(AcsServerRegistryKeys.ServerFriendlyNameKey);
        }

        public void SetServerFriendlyName(string serverFriendlyName)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(AcsServerRegistryKeys.ServerFriendlyNameKey, serverFriendlyName);
        }

        public void SetIsBrividorTestOngoing(bool isBrividorTestOngoing)
        {
            registryAccessor.Set(AcsServerRegistryKeys.BrividorTestOngoing, isBrividorTestOngoing);
        }

        public bool IsBrividorTestOngoing()
        {
            // A null reading becomes false, so unlike the other boolean getters this never returns
            // null.
            return registryAccessor.GetBoolean(AcsServerRegistryKeys.BrividorTestOngoing) ?? false;
        }

        public int? GetBackupCount()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            return registry.GetInteger(AcsServerRegistryKeys.BackupCountKey);
        }

        public void SetBackupCount(int backupCount)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // No range check is applied here, so a zero or negative count is stored as given.
            registry.Set(AcsServerRegistryKeys.BackupCountKey, backupCount);
        }

        public string GetBackupDirectory()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            return registry.GetString(AcsServerRegistryKeys.BackupDirKey);
        }

        public void SetBackupDirectory(string backupDirectory)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(AcsServerRegistryKeys.BackupDirKey, backupDirectory);
        }

        public int? GetNumberOfParallelUpgradeJobs()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // No setter for the parallel upgrade job count exists in this class.
            return registry.GetInteger(AcsServerRegistryKeys.NumberOfParallelUpgradeJobsKey);
        }

        public string GetLicensePortalUrlRoot()
        {
            // URL values are returned as stored, with no validation here.
            return registryAccessor.GetString(AcsServerRegistryKeys.LicensePortalRootKey);
        }

        public string GetLicensePortalPublicUrl()
        {
            return registryAccessor.GetString(AcsServerRegistryKeys.LicensePortalPublicKey);
        }

        public string GetSiteDesignerUrl()
        {
            return registryAccessor.GetString(AcsServerRegistryKeys.SiteDesignerKey);
        }

        public string GetDefaultRecordingStorageDrive()
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // The drive is returned as stored text; this getter makes no check that the drive
            // exists.
            return registry.GetString(AcsServerRegistryKeys.DefaultRecordingStorageDriveKey);
        }

        public int? GetBonjourPort()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.BonjourPortKey);
        }

        public bool? GetAllowUnsupportedThirdPartyDevices()
        {
            return registryAccessor.GetBoolean(AcsServerRegistryKeys.AllowUnsupportedThirdPartyDevicesKey);
        }

        public TimeSpan? GetErrorStatusRecheckInterval()
        {
            // Example: a stored 30 yields a 30-second TimeSpan; a null reading yields null,
            // leaving the default to the caller.
            return GetTimeSpanFromSeconds(AcsServerRegistryKeys.ErrorStatusRecheckIntervalKey);
        }

        public TimeSpan? GetHttpStatusRecheckInterval()
        {
            return GetTimeSpanFromSeconds(AcsServerRegistryKeys.HttpStatusRecheckIntervalKey);
        }

        public TimeSpan? GetMulticastRequestInterval()
        {
            return GetTimeSpanFromSeconds(AcsServerRegistryKeys.MulticastRequestIntervalKey);
        }

        public bool GetUseSnapshotCache()
        {
            bool? useCache = registryAccessor.GetBoolean(AcsServerRegistryKeys.UseSnapshotCacheKey);
            // Only an explicit false turns the cache off; null and true both return true, so a
            // null reading keeps the cache on.
            return useCache is null or true;
        }

        public int? GetParallelComponentInstallations()
        {
            return registryAccessor.GetInteger(AcsServerRegistryKeys.ParallelComponentInstallations);
        }

        public bool? GetIsTls11DisabledByDefault()
        {
            // Read from the Schannel root, not the server root, so these values reflect the
            // machine's TLS setup rather than a server setting.
            return schannelRegistryAccessor.GetBoolean(SchannelRegistryKeys.IsTls11DisabledByDefault);
        }

        public bool? GetIsTls11Enabled()
        {
            return schannelRegistryAccessor.GetBoolean(SchannelRegistryKeys.IsTls11Enabled);
        }

        public bool? GetIsInVehicleSolution()
        {
            return registryAccessor.GetBoolean(AcsServerRegistryKeys.IsInVehicleSolutionKey);
        }

        // Proxy and web-service values written by 059_AcsAdminConsole (value names of the server root).
        public void SetProxyType(int proxyType)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // Each of these setters opens the per-product key, writes one value and disposes the
            // key, so setting several values means several openings and is not atomic.
            registry.Set(ServerValueNames.ProxyTypeKey, proxyType);
        }

        public void SetProxyHost(string proxyHost)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.ProxyHostKey, proxyHost);
        }

        public void SetProxyPort(int proxyPort)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.ProxyPortKey, proxyPort);
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.ProxyExceptionKey, proxyExceptions);
        }

        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.ProxyBypassLocalsKey, proxyBypassLocals);
        }

        public void SetUseWebServices(bool useWebServices)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.UseWebServicesKey, useWebServices);
        }

        public void SetUseSsl(bool useSsl)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.UseSslKey, useSsl);
        }

        public void SetUseMetadataExchange(bool useMetadataExchange)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.UseMetadataExchangeKey, useMetadataExchange);
        }

        public void SetWebServicePort(int webServicePort)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            // Ports are written as given; nothing here rejects 0 or values above 65535.
            registry.Set(ServerValueNames.WebServicePortKey, webServicePort);
        }

        public void SetRtspOverHttpPort(int rtspOverHttpPort)
        {
            using OldRegistryAccessor registry = GetLocalMachineRoot();
            registry.Set(ServerValueNames.RtspOverHttpPortKey, rtspOverHttpPort);
        }

        private TimeSpan? GetTimeSpanFromSeconds(string valueAddress)
        {
            // Shared by the three interval getters; reads a count of seconds from the fixed root.
            int? seconds = registryAccessor.GetInteger(valueAddress);
            // Negative stored numbers give negative intervals; any int of seconds fits within
            // TimeSpan's range, so no overflow occurs here.
            return seconds.HasValue ? TimeSpan.FromSeconds(seconds.Value) : null;
        }

        //********************************************************
        // IIncomingPortsSettings Implementation: the base port and the server's ports above it
        //********************************************************

        /// <summary>
        /// The stored base port (what AcsServiceControlConsole --port writes), else the default base port.
        /// </summary>
        public int MainHttpPort => GetPortNumberBase() ?? SettingsService.Get<IServerDefaultValues>().DefaultRemotingBasePort;

        /// <summary>
        /// Unlike the base port, the TCP offset has no registry override and always comes from the
        /// server defaults. With a stored base of 30000, the fixed offsets below give 30004 for the
        /// API web server, 30007 for the web proxy and 30010 for PostgreSQL.
        /// </summary>
        public int MainTcpPortOffset => SettingsService.Get<IServerDefaultValues>().DefaultRemotingTcpPortOffset;

        /// <summary>
        /// Setup installs PostgreSQL on 29210 (088 PostgreSqlInstall) beside the default base port 29200.
        /// </summary>
        public int PostgreSqlPortOffset => 10;

        /// <summary>
        /// No part names the ACS API media port.
        /// </summary>
        public int AcsApiMediaPortOffset => throw new NotSupportedException("The ACS API media port offset is not known");

        /// <summary>
        /// The External API web server (https://server:base+4/Acs/Api/, as its clients 052, 077, 082, 083, 086 reach it).
        /// </summary>
        public int AcsApiWebServerPortOffset => 4;

        /// <summary>
        /// The server's web proxy to the devices (082 reaches cameras through base+7).
        /// </summary>
        public int WebProxyEndPointPortOffset => 7;

        /// <summary>
        /// The highest offset a server port takes: the reverse proxy fallback (base+50), above the component (38),
        /// NATS (44), metrics (45) and internal reverse proxy (48) ports.
        /// </summary>
        public int ComponentInternalPortsOffsetEnd => SettingsService.Get<IServerDefaultValues>().ReverseProxyPortFallbackOffset;

        /// <summary>
        /// Opens a fresh key on each call; the caller must dispose the returned accessor, as every
        /// caller here does with a using declaration.
        /// </summary>
        private OldRegistryAccessor GetLocalMachineRoot()
        {
            // Writable mode creates the company/product path if it is absent, so even a getter can
            // add keys; otherwise the existing key is opened with the trailing false flag.
            RegistryKey specificKey = writable
                ? RegistryHelper.CreateRegistryKey(
                    RegistryHive.LocalMachine,
                    DetermineRegistryView(),
                    AcsServerRegistryKeys.GetLocalMachineRegistryPathSegments(productInformation.CompanyName, productInformation.ProductName))
                : RegistryHelper.OpenRegistryKey(
                    RegistryHive.LocalMachine,
                    DetermineRegistryView(),
                    AcsServerRegistryKeys.GetLocalMachineRegistryPathSegments(productInformation.CompanyName, productInformation.ProductName),
                    false);
            // Every opening passes loadRedistributionKeys: true, so all per-product reads and
            // writes share that behaviour.
            return new OldRegistryAccessor(specificKey, loadRedistributionKeys: true);
        }

        private static RegistryView DetermineRegistryView()
        {
            // 64-bit Windows gets the 64-bit view even in a 32-bit process; only a 32-bit OS uses
            // the 32-bit view.
            return Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
        }
    }
}
