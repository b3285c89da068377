/*
 * Resolves server settings for the admin side: each stored setting is taken when present, and a
 * default is used when it is unset. The stored and default settings objects come from
 * SettingsService once, when the instance is created. The main HTTP port comes from incoming-ports
 * settings obtained without the cache. The backup count is clamped to a configured range, and a
 * proxy port of 0 counts as no port.
 */
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Admin.Configuration
{
    [SingleInstance]
    public class ServerConfiguration : IServerConfiguration
    {
        private readonly IIncomingPortsSettings incomingPortsSettings;
        private readonly IServerAdminSettings serverSettings = SettingsService.Get<IServerAdminSettings>();
        private readonly IServerDefaultValues serverDefaultValues = SettingsService.Get<IServerDefaultValues>();

        public ServerConfiguration(Func<bool, IIncomingPortsSettings> incomingPortsSettingsProvider)
        {
            // Don't use cache. The settings may already be cached from an application or the settings can be changed by this application.
            incomingPortsSettings = incomingPortsSettingsProvider(false);
        }

        /// <summary>
        /// With a minimum of 1 and a maximum of 10, a stored 25 becomes 10 and a stored 0 becomes
        /// 1. An unset value uses the default, which is clamped the same way. The maximum is
        /// applied last, so it wins if the minimum exceeds it.
        /// </summary>
        public int DetermineBackupCount()
        {
            var result = Determine(serverSettings.GetBackupCount(), serverDefaultValues.DefaultBackupCount);
            if (result < serverDefaultValues.MinBackupCount)
            {
                result = serverDefaultValues.MinBackupCount;
            }

            if (result > serverDefaultValues.MaxBackupCount)
            {
                result = serverDefaultValues.MaxBackupCount;
            }

            return result;
        }

        public string DetermineBackupDirectory() => Determine(serverSettings.GetBackupDirectory(), serverDefaultValues.DefaultDatabaseBackupDir);

        public bool DetermineProxyBypassLocals() => Determine(serverSettings.GetProxyBypassLocals(), serverDefaultValues.DefaultProxyBypass);

        [SuppressMessage("Upgrade to C#8", "SA0002", Justification = "To support all C# versions.")]
        public string DetermineProxyExceptions() => Determine(serverSettings.GetProxyExceptions(), serverDefaultValues.DefaultProxyExceptions);

        public string DetermineProxyHost() => Determine(serverSettings.GetProxyHost(), serverDefaultValues.DefaultProxyHost);

        [SuppressMessage("Upgrade to C#8", "SA0002", Justification = "To support all C# versions.")]
        public int? DetermineProxyPort()
        {
            int? result = null;
            var value = serverSettings.GetProxyPort();

            if (value.HasValue)
            {
                result = value.Value == 0 ? (int?)null : value;
            }

            return result;
        }

        public int DetermineProxyType() => Determine(serverSettings.GetProxyType(), serverDefaultValues.DefaultProxyType);

        public string DetermineServerFriendlyName() => Determine(serverSettings.GetServerFriendlyName(), serverDefaultValues.DefaultFriendlyName);

        /// <summary>
        /// This is the only value read from incomingPortsSettings, the uncached instance created in
        /// the constructor.
        /// </summary>
        public int DetermineServerPortNumber() => incomingPortsSettings.MainHttpPort;

        public bool DetermineUseMetadataExchange() => Determine(serverSettings.GetUseMetadataExchange(), serverDefaultValues.DefaultUseMetadataExchange);

        public bool DetermineUseSsl() => Determine(serverSettings.GetUseSsl(), serverDefaultValues.DefaultUseSsl);

        public bool DetermineUseWebServices() => Determine(serverSettings.GetUseWebServices(), serverDefaultValues.DefaultUseWebServices);

        public int DetermineWebServicePort() => Determine(serverSettings.GetWebServicePort(), serverDefaultValues.DefaultWebServicePort);

        public int DetermineNumberOfParallelUpgradeFirmwareJobs() => Determine(serverSettings.GetNumberOfParallelUpgradeJobs(), serverDefaultValues.FirmwareUpgradeBatchSize);

        /// <summary>
        /// A stored empty string is kept; only null selects the default.
        /// </summary>
        private static string Determine(string value, string defaultValue) => value ?? defaultValue;

        /// <summary>
        /// Used by the value-typed settings: only a null value gives the default, so any stored
        /// value wins, including 0 or false.
        /// </summary>
        private static T Determine<T>(T? value, T defaultValue) where T : struct
        {
            if (value == null)
            {
                return defaultValue;
            }

            return value.Value;
        }
    }
}
