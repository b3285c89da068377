/*
 * Resolves effective server settings by preferring the administrator's stored value and otherwise
 * falling back to a default value. Both sources are fetched once, when the instance is created.
 * The main HTTP port instead comes from incoming-ports settings obtained through a provider
 * delegate in the constructor. Only the backup count is range-checked after resolution.
 */
namespace ServiceControl.Configuration
{
    using System;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.ApplicationSettings;

    /// <summary>
    /// Representation of server configurations. It redirects the requests to the appropriate source.
    /// </summary>
    [SingleInstance]
    public class ServerConfiguration : IServerConfiguration
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so both settings objects are fetched
        /// when the single instance is created and are reused afterwards.
        /// </summary>
        private readonly IServerAdminSettings serverSettings = SettingsService.Get<IServerAdminSettings>();
        private readonly IServerDefaultValues serverDefaultValues = SettingsService.Get<IServerDefaultValues>();
        private readonly IIncomingPortsSettings incomingPortsSettings;

        public ServerConfiguration(Func<bool, IIncomingPortsSettings> incomingPortsSettingsProvider)
        {
            // The provider runs once with false, and the resulting settings object is cached for
            // every later port lookup.
            this.incomingPortsSettings = incomingPortsSettingsProvider.Invoke(false);
        }

        /// <summary>
        /// A missing stored count takes the default, then the result is clamped. With Min 1 and Max
        /// 10, a stored 0 gives 1 and a stored 25 gives 10. The minimum is applied first, so if Min
        /// exceeded Max the result would be Max.
        /// </summary>
        public int DetermineBackupCount()
        {
            var count = Determine(this.serverSettings.GetBackupCount(), this.serverDefaultValues.DefaultBackupCount);

            if (count < this.serverDefaultValues.MinBackupCount)
            {
                count = this.serverDefaultValues.MinBackupCount;
            }

            if (count > this.serverDefaultValues.MaxBackupCount)
            {
                count = this.serverDefaultValues.MaxBackupCount;
            }

            return count;
        }

        public string DetermineBackupDirectory()
        {
            return Determine(this.serverSettings.GetBackupDirectory(), this.serverDefaultValues.DefaultDatabaseBackupDir);
        }

        public string DetermineServerFriendlyName()
        {
            return Determine(this.serverSettings.GetServerFriendlyName(), this.serverDefaultValues.DefaultFriendlyName);
        }

        /// <summary>
        /// This value ignores the administrator settings and always comes from the incoming-ports
        /// settings captured at construction.
        /// </summary>
        public int DetermineServerPortNumber()
        {
            return this.incomingPortsSettings.MainHttpPort;
        }

        public int DetermineReverseProxyPortNumber()
        {
            return Determine(this.serverSettings.GetReverseProxyPort(), this.serverDefaultValues.DefaultReverseProxyPort);
        }

        public int DetermineReverseProxyPortInternalNumber()
        {
            return Determine(this.serverSettings.GetReverseProxyPortInternal(), this.serverDefaultValues.DefaultReverseProxyPortInternal);
        }

        /// <summary>
        /// Returned as the raw default because there is no administrator override for the offset.
        /// </summary>
        public int GetReverseProxyPortInternalOffset()
        {
            return this.serverDefaultValues.ReverseProxyPortInternalOffset;
        }

        public int DetermineNumberOfParallelUpgradeFirmwareJobs()
        {
            return Determine(this.serverSettings.GetNumberOfParallelUpgradeJobs(), this.serverDefaultValues.FirmwareUpgradeBatchSize);
        }

        public bool DetermineIsFirewallConfigured()
        {
            return Determine(this.serverSettings.GetIsFirewallConfigured(), this.serverDefaultValues.IsFirewallConfigured);
        }

        /// <summary>
        /// Only null falls back to the default. An empty string is kept as a configured value.
        /// </summary>
        private static string Determine(string value, string defaultValue)
        {
            return value ?? defaultValue;
        }

        /// <summary>
        /// Handles the nullable value-type settings (ints and bools): HasValue decides between the
        /// stored value and the default.
        /// </summary>
        private static T Determine<T>(T? value, T defaultValue)
            where T : struct
        {
            return value ?? defaultValue;
        }
    }
}
