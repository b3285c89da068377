/*
 * Keeps one SettingsModel per server and refreshes it from that server's facades when a flush
 * runs. Start subscribes to ServerSettingsFlushRequiredEventArgs so other code can request a
 * refresh of one server. OnServerRemoved parks a server's model in a side dictionary, and a later
 * flush of that server puts the same instance back. Clear drops both the live models and the
 * parked ones.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading.CrashOnFaulted;
using WindowsClientApi.Common.Settings;
using WindowsClientApi.Services.IncidentReport;

namespace Client.Common.Cache.Settings.Private
{
    [SingleInstance]
    internal class ServerSettingsCacheService : AggregatedCacheServiceBase, IServerSettingsCacheService, IAggregatedCacheService
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IIncidentReportFacade incidentReportFacade;
        private readonly WindowsClientApi.Common.ServerSettings.IExportConfigurationFacade exportConfigurationFacade;
        /// <summary>
        /// Models taken out of Settings by OnServerRemoved, keyed by server. Each stays here until
        /// that server is flushed again or Clear runs.
        /// </summary>
        private readonly ConcurrentDictionary<ServerId, SettingsModel> removedSettings = new ConcurrentDictionary<ServerId, SettingsModel>();

        /// <summary>
        /// A server has no entry here until its first flush creates or restores one, so
        /// GetServerSettings returns null before that.
        /// </summary>
        public IDictionary<ServerId, SettingsModel> Settings { get; } = new ConcurrentDictionary<ServerId, SettingsModel>();
        public ServerSettingsCacheService(IEventMessenger eventMessenger,
                                          IIncidentReportFacade incidentReportFacade,
                                          WindowsClientApi.Common.ServerSettings.IExportConfigurationFacade exportConfigurationFacade,
                                          IServerInformationService serverInformationService,
                                          System.Func<ServerCacheInfo> cacheInfoProvider) : base(serverInformationService, cacheInfoProvider)
        {
            this.eventMessenger = eventMessenger;
            this.incidentReportFacade = incidentReportFacade;
            this.exportConfigurationFacade = exportConfigurationFacade;
        }

        public SettingsModel? GetServerSettings(ServerId serverId)
        {
            if (Settings.TryGetValue(serverId, out SettingsModel? settings))
            {
                return settings;
            }

            return null;
        }

        public override void Start()
        {
            base.Start();
            // Flush requests from the messenger are handled only between Start and Stop, because
            // Stop removes this handler.
            eventMessenger.Subscribe<ServerSettingsFlushRequiredEventArgs>(FlushRequired);
        }

        public override void Stop()
        {
            base.Stop();
            eventMessenger.Unsubscribe<ServerSettingsFlushRequiredEventArgs>(FlushRequired);
        }

        public override void Clear()
        {
            base.Clear();
            // Parked models are cleared too, so a later flush of a removed server builds a fresh
            // SettingsModel instead of restoring the old one.
            removedSettings.Clear();
            Settings.Clear();
        }

        protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            // A server that was removed and then re-added is found in removedSettings and moved
            // back with its old values, which are then updated below. An unknown server gets a new
            // empty model.
            if (!Settings.TryGetValue(serverId, out SettingsModel? serverSettings))
            {
                if (!removedSettings.TryRemove(serverId, out serverSettings))
                {
                    serverSettings = new SettingsModel();
                }
                Settings.Add(serverId, serverSettings);
            }

            // When the DTO is null, the incident settings keep their previous values, because
            // UpdateIncidentSettings returns early and also ignores the categories fetched next.
            IncidentReportSettingsDto? obDto = await incidentReportFacade.GetSettingsAsync(serverId, ct);
            IReadOnlyList<string> categories = await incidentReportFacade.GetCategoriesAsync(serverId, ct);
            UpdateHelper.UpdateIncidentSettings(serverSettings.IncidentReportSettings, obDto, categories);

            var exportConfigurationSettings = await exportConfigurationFacade.GetExportConfigurationSettingsAsync(serverId, ct);
            // When the server returns no export settings, the current value is kept. A new model
            // therefore stays at the bool default, false.
            serverSettings.ExportConfigurationSettings.IncludeAudioDefaultValue = exportConfigurationSettings?.IncludeAudioDefaultValue ?? serverSettings.ExportConfigurationSettings.IncludeAudioDefaultValue;
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);

            if (Settings.TryGetValue(serverId, out SettingsModel? serversSettings))
            {
                // The model is parked before it is removed, so its values survive until the server
                // is flushed again.
                removedSettings.TryAdd(serverId, serversSettings);
            }
            Settings.Remove(serverId);
        }

        private void FlushRequired(ServerSettingsFlushRequiredEventArgs e)
        {
            // The flush task is not awaited; it is handed to CrashOnFaulted.
            FlushAsync(e.ServerId).CrashOnFaulted();
        }
    }
}
