/*
 * Reads and writes server settings stored under one root key in the 64-bit view of
 * HKEY_LOCAL_MACHINE. Most members open a fresh key through GetLocalMachineRoot for a single read
 * or write and dispose it at once, so every call sees the current registry state; a few integer
 * reads instead go through one RegistryAccessor built in the constructor. Interval settings stored
 * in seconds become TimeSpan values, and the port properties combine a stored base port with
 * offsets from the default settings. Members the interfaces require but this server does not
 * support throw NotSupportedException.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;
using CA.Core.Certificates;
using CA.Core.RegistryAccess;
using System;
using System.Text;
using WindowsClientApi.Common.RegistryAccess.Acm;

namespace AcmConfig.RegistryAccess
{
    /// <summary>
    /// Implements both the admin settings and the incoming port settings interfaces over the same
    /// registry root, so one instance can serve either role.
    /// </summary>
    public class ServerRegistryAccessor : IServerAdminSettings, IIncomingPortsSettings
    {
        /// <summary>
        /// Decides, once for the object's lifetime, whether GetLocalMachineRoot takes the create
        /// path or the open path with its flag false for every per-call key; the shared
        /// registryAccessor does not consult it.
        /// </summary>
        private readonly bool writable;
        /// <summary>
        /// Built once in the constructor and used by the database server type, device job time,
        /// parallel upgrade jobs, Bonjour port and transaction warning reads, and by
        /// GetTimeSpanFromSeconds.
        /// </summary>
        private readonly IRegistryAccessor registryAccessor;

        /// <summary>
        /// writable defaults to true, so a plain new ServerRegistryAccessor() takes the create path
        /// for every per-call key.
        /// </summary>
        public ServerRegistryAccessor(bool writable = true)
        {
            this.writable = writable;

            // Runs on every construction, before either route opens a key.
            RegistryHelper.Initialize(true);
            // Registry64 selects the 64-bit view, so a 32-bit process reaches the same key as a
            // 64-bit one instead of the redirected WOW6432Node copy.
            registryAccessor = new RegistryAccessor(Microsoft.Win32.RegistryHive.LocalMachine,
                Microsoft.Win32.RegistryView.Registry64,
                AcmServerRegistryKeys.ServerRegistryRootPath);
        }

        /// <summary>
        /// Typical pattern: a new accessor per call, disposed by the using block when the read
        /// returns, so no key handle is held between calls.
        /// </summary>
        public int? GetDailyDatabaseJobsHour()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.DailyDatabaseJobsHour);
            }
        }

        public int? GetDailyDatabaseJobsMinute()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.DailyDatabaseJobsMinute);
            }
        }

        /// <summary>
        /// Reads through the shared accessor, so no key is opened or disposed here and writable has
        /// no effect.
        /// </summary>
        public int? GetDatabaseServerType()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseServerType);
        }

        /// <summary>
        /// Device job hour and minute are read separately, each through the shared accessor;
        /// combining them into a time of day is left to the caller.
        /// </summary>
        public int? GetDailyDeviceJobsHour()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DailyDeviceJobsHour);
        }

        public int? GetDailyDeviceJobsMinute()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DailyDeviceJobsMinute);
        }

        public bool? GetTelemetry()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetBoolean(AcmServerRegistryKeys.Telemetry);
            }
        }

        /// <summary>
        /// Setters use the same per-call key as the getters, so each write is done and its accessor
        /// disposed before the method returns.
        /// </summary>
        public void SetTelemetry(bool enable)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.Telemetry, enable);
            }
        }

        /// <summary>
        /// The base port that MainHttpPort prefers over the default value.
        /// </summary>
        public int? GetPortNumberBase()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.PortNumberKey);
            }
        }

        /// <summary>
        /// Stores the base port that MainHttpPort reads back first; for example, after
        /// SetPortNumberBase(21000) MainHttpPort returns 21000 instead of the default.
        /// </summary>
        public void SetPortNumberBase(int port)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.PortNumberKey, port);
            }
        }

        public string GetServerFriendlyName()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.ServerFriendlyNameKey);
            }
        }

        public void SetServerFriendlyName(string serverFriendlyName)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ServerFriendlyNameKey, serverFriendlyName);
            }
        }

        public string GetCaCertificateId()
        {
            using (var key = GetLocalMachineRoot())
            {
                // The CA certificate id uses a value name defined among the ACS server keys, but
                // it is read from this server's root key like the other settings.
                return key.GetString(CA.Core.RegistryAccess.Configuration.AcsServerRegistryKeys.CaCertificateId);
            }
        }

        /// <summary>
        /// The reader quota and serializer limit values are only stored and returned here; nothing
        /// in this class checks their ranges.
        /// </summary>
        public int? GetReaderQuotasMaxArrayLength()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey);
            }
        }

        public void SetReaderQuotasMaxArrayLength(int readerQuotasMaxArrayLength)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ReaderRQuotasMaxArrayLengthKey, readerQuotasMaxArrayLength);
            }
        }

        public int? GetReaderQuotasMaxDepth()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.ReaderQuotasMaxDepthKey);
            }
        }

        public void SetReaderQuotasMaxDepth(int readerQuotasMaxDepth)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ReaderQuotasMaxDepthKey, readerQuotasMaxDepth);
            }
        }

        public int? GetSerializerMaxItemsInObjectGraph()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.SerializerMaxItemsInObjectGraphKey);
            }
        }

        public void SetSerializerMaxItemsInObjectGraph(int serializerMaxItemsInObjectGraph)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.SerializerMaxItemsInObjectGraphKey, serializerMaxItemsInObjectGraph);
            }
        }

        /// <summary>
        /// Each proxy setting maps to its own value under the root and is read or written one value
        /// per call, so several proxy changes are not applied as one unit.
        /// </summary>
        public int? GetProxyType()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.ProxyTypeKey);
            }
        }

        public void SetProxyType(int proxyType)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyTypeKey, proxyType);
            }
        }

        public string GetProxyHost()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.ProxyHostKey);
            }
        }

        public void SetProxyHost(string proxyHost)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyHostKey, proxyHost);
            }
        }

        public int? GetProxyPort()
        {
            using (var key = GetLocalMachineRoot())
            {
                var value = key.GetInteger(AcmServerRegistryKeys.ProxyPortKey);
                // A stored 0 is treated as unset: 0 gives null, 8080 gives 8080, and a value that
                // is already null stays null because null == 0 is false.
                return value == 0 ? null : value;
            }
        }

        public void SetProxyPort(int proxyPort)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyPortKey, proxyPort);
            }
        }

        public string GetProxyUsername()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.ProxyUsernameKey);
            }
        }

        public void SetProxyUsername(string proxyUsername)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyUsernameKey, proxyUsername);
            }
        }
        
        public string GetProxyPassword()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.ProxyPasswordKey);
            }
        }

        public void SetProxyPassword(string proxyPassword)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyPasswordKey, proxyPassword);
            }
        }

        public string GetProxyExceptions()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.ProxyExceptionKey);
            }
        }

        /// <summary>
        /// Throws on every call without touching the registry, like the other members here that
        /// throw NotSupportedException; callers must not invoke them on this server.
        /// </summary>
        public bool IsBrividorTestOngoing()
        {
            throw new NotSupportedException();
        }

        public void SetProxyExceptions(string proxyExceptions)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyExceptionKey, proxyExceptions);
            }
        }

        public bool? GetProxyBypassLocals()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetBoolean(AcmServerRegistryKeys.ProxyBypassLocalsKey);
            }
        }

        public void SetProxyBypassLocals(bool proxyBypassLocals)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.ProxyBypassLocalsKey, proxyBypassLocals);
            }
        }

        public void SetIsBrividorTestOngoing(bool isBrividorTestOngoing)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Backup count and directory are stored as given; no bounds or path checks happen here.
        /// </summary>
        public int? GetBackupCount()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.BackupCountKey);
            }
        }

        public void SetBackupCount(int backupCount)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.BackupCountKey, backupCount);
            }
        }

        public string GetBackupDirectory()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetString(AcmServerRegistryKeys.BackupDirKey);
            }
        }

        public void SetBackupDirectory(string backupDirectory)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.BackupDirKey, backupDirectory);
            }
        }

        /// <summary>
        /// The web service, SSL and metadata exchange flags each round-trip as a boolean through a
        /// per-call key.
        /// </summary>
        public bool? GetUseWebServices()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetBoolean(AcmServerRegistryKeys.UseWebServicesKey);
            }
        }

        public void SetUseWebServices(bool value)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.UseWebServicesKey, value);
            }
        }

        public bool? GetUseSsl()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetBoolean(AcmServerRegistryKeys.UseSslKey);
            }
        }

        public void SetUseSsl(bool value)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.UseSslKey, value);
            }
        }

        public bool? GetUseMetadataExchange()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetBoolean(AcmServerRegistryKeys.UseMetadataExchangeKey);
            }
        }

        public void SetUseMetadataExchange(bool value)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.UseMetadataExchangeKey, value);
            }
        }

        /// <summary>
        /// Stored separately from the base port; MainHttpPort does not read it.
        /// </summary>
        public int? GetWebServicePort()
        {
            using (var key = GetLocalMachineRoot())
            {
                return key.GetInteger(AcmServerRegistryKeys.WebServicePortKey);
            }
        }

        public void SetWebServicePort(int port)
        {
            using (var key = GetLocalMachineRoot())
            {
                key.Set(AcmServerRegistryKeys.WebServicePortKey, port);
            }
        }

        public int? GetRtspOverHttpPort()
        {
            throw new NotSupportedException();
        }

        public void SetRtspOverHttpPort(int port)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Read through the shared accessor, like the other integer settings that skip
        /// GetLocalMachineRoot.
        /// </summary>
        public int? GetNumberOfParallelUpgradeJobs()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.NumberOfParallelUpgradeJobsKey);
        }
        
        /// <summary>
        /// The URL getters here throw on every call before any registry access.
        /// </summary>
        public string GetLicensePortalUrlRoot()
        {
            throw new NotSupportedException();
        }

        public string GetRmrRoot()
        {
            throw new NotSupportedException();
        }

        public string GetLicensePortalPublicUrl()
        {
            throw new NotSupportedException();
        }

        public string GetSiteDesignerUrl()
        {
            throw new NotSupportedException();
        }
        public int? GetBonjourPort()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.BonjourPortKey);
        }

        public bool? GetAllowUnsupportedThirdPartyDevices()
        {
            throw new NotSupportedException();
        }

        public string GetMockedNvrModel()
        {
            throw new NotSupportedException();
        }

        public bool? GetAddDeveloperLicense()
        {
            throw new NotSupportedException();
        }

        public int? GetDeveloperLicenseChannels()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null on every call without reading the registry, so callers never get a default
        /// recording drive from this class.
        /// </summary>
        public string GetDefaultRecordingStorageDrive()
        {
            return null;
        }

        public int? GetNumberOfTransactionsForWarning()
        {
            return registryAccessor.GetInteger(AcmServerRegistryKeys.DatabaseTransactionsForWarningKey);
        }

        /// <summary>
        /// The value is stored as whole seconds; for example, 90 gives 00:01:30 and a missing value
        /// gives null.
        /// </summary>
        public TimeSpan? GetErrorStatusRecheckInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.ErrorStatusRecheckIntervalKey);
        }

        public TimeSpan? GetHttpStatusRecheckInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.HttpStatusRecheckIntervalKey);
        }

        /// <summary>
        /// The error, HTTP and multicast intervals all go through GetTimeSpanFromSeconds, so each
        /// is stored in seconds.
        /// </summary>
        public TimeSpan? GetMulticastRequestInterval()
        {
            return GetTimeSpanFromSeconds(AcmServerRegistryKeys.MulticastRequestIntervalKey);
        }

        /// <summary>
        /// The return type is a plain bool, but the method throws on every call.
        /// </summary>
        public bool GetUseSnapshotCache()
        {
            throw new NotSupportedException();
        }

        public string GetPreferredSelectedDrives()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The stored base port (what AdmAdminConsole --port writes), else the default base port.
        /// </summary>
        public int MainHttpPort => GetPortNumberBase() ?? SettingsService.Get<IServerDefaultValues>().DefaultRemotingBasePort;

        /// <summary>
        /// Unlike MainHttpPort, no registry value can override this offset; it always comes from
        /// the IServerDefaultValues defaults.
        /// </summary>
        public int MainTcpPortOffset => SettingsService.Get<IServerDefaultValues>().DefaultRemotingTcpPortOffset;

        /// <summary>
        /// Reading any of these four offset properties throws NotSupportedException immediately.
        /// </summary>
        public int PostgreSqlPortOffset => throw new NotSupportedException("Application doesn't use PostgreSQL");

        public int AcsApiMediaPortOffset => throw new NotSupportedException("Application doesn't support the ACS API");

        public int AcsApiWebServerPortOffset => throw new NotSupportedException("Application doesn't support the ACS API");

        public int WebProxyEndPointPortOffset => throw new NotSupportedException("Application doesn't support a web proxy");

        /// <summary>
        /// The server has no component ports; its highest port is the TCP one.
        /// </summary>
        public int ComponentInternalPortsOffsetEnd => MainTcpPortOffset;

        /// <summary>
        /// Obtains a new key on each call: when writable, through CreateRegistryKey on the root
        /// path segments, otherwise through OpenRegistryKey with its flag false. The returned
        /// accessor wraps that key, and every caller disposes it in a using block.
        /// </summary>
        private OldRegistryAccessor GetLocalMachineRoot()
        {
            Microsoft.Win32.RegistryKey regKey;

            if (writable)
            {
                regKey = RegistryHelper.CreateRegistryKey(Microsoft.Win32.RegistryHive.LocalMachine,
                    Microsoft.Win32.RegistryView.Registry64,
                    AcmServerRegistryKeys.ServerRegistryRootPathSegments());
            }
            else
            {
                regKey = RegistryHelper.OpenRegistryKey(Microsoft.Win32.RegistryHive.LocalMachine,
                    Microsoft.Win32.RegistryView.Registry64,
                    AcmServerRegistryKeys.ServerRegistryRootPathSegments(), false);
            }

            return new OldRegistryAccessor(regKey, true);
        }

        /// <summary>
        /// HasValue is checked first because TimeSpan.FromSeconds needs a plain number; an absent
        /// value stays null instead of becoming a zero interval.
        /// </summary>
        private TimeSpan? GetTimeSpanFromSeconds(string valueAddress)
        {
            var value = registryAccessor.GetInteger(valueAddress);
            if (!value.HasValue)
            {
                return null;
            }

            // For example, a stored 5 gives 00:00:05.
            return TimeSpan.FromSeconds(value.Value);
        }

        public bool? GetIsFirewallConfigured()
        {
            throw new NotSupportedException();
        }

        public int? GetReverseProxyPort()
        {
            throw new NotSupportedException();
        }

        public int? GetReverseProxyPortInternal()
        {
            throw new NotSupportedException();
        }
    }
}
