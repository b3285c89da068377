/*
 * Keeps a client-side cache of plugin actions from every connected server and raises
 * PluginActionsChanged with the actions that changed. A full flush for one server fetches its
 * whole list and reconciles it with the cached entries for that server. Messenger events for a
 * single added, updated or removed action patch the cache one entry at a time, and a removed
 * plugin component triggers a full flush of its server. Entries are matched on server id, plugin
 * id and plugin action id together. The event subscriptions exist only between Start and Stop.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Localization;
using Client.Common.Cache.PluginActions.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Services.PluginActions;
using WindowsClientApi.Services.PluginActions.Dtos;

namespace Client.Common.Cache.PluginActions.Private
{
    [SingleInstance]
    internal class PluginActionCacheService : AggregatedCacheServiceBase, IPluginActionCacheService
    {
        private readonly IPluginActionFacade pluginActionFacade;
        private readonly ILocalizationService localizationService;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// One list for all servers. Every read and change goes through the guard's Read or Write
        /// callbacks, and the change event is raised only after those callbacks return.
        /// </summary>
        private readonly Guard<List<PluginAction>> pluginActions = new Guard<List<PluginAction>>();

        public PluginActionCacheService(IServerInformationService serverInformationService, IPluginActionFacade pluginActionFacade, ILocalizationService localizationService, IEventMessenger eventMessenger, Func<ServerCacheInfo> cacheInfoProvider)
            : base(serverInformationService, cacheInfoProvider)
        {
            this.pluginActionFacade = pluginActionFacade;
            this.localizationService = localizationService;
            this.eventMessenger = eventMessenger;
        }

        #region Public

        /// <summary>
        /// Raised with the changed actions only, never the whole cache; a flush reports its added,
        /// updated and removed actions together in one list.
        /// </summary>
        public event EventHandler<PluginActionsEventArgs> PluginActionsChanged;

        public override void Start()
        {
            base.Start();

            this.eventMessenger.Subscribe<PluginActionAddedEventArgs>(OnPluginActionAdded);
            this.eventMessenger.Subscribe<PluginActionUpdatedEventArgs>(OnPluginActionUpdated);
            this.eventMessenger.Subscribe<PluginActionRemovedEventArgs>(OnPluginActionRemoved);
            // A removed component is handled by reflushing its whole server rather than by
            // matching plugin ids here.
            this.eventMessenger.Subscribe<ComponentRemovedEventArgs>(OnPluginRemoved);
        }

        public override void Stop()
        {
            base.Stop();

            this.eventMessenger.Unsubscribe<PluginActionAddedEventArgs>(OnPluginActionAdded);
            this.eventMessenger.Unsubscribe<PluginActionUpdatedEventArgs>(OnPluginActionUpdated);
            this.eventMessenger.Unsubscribe<PluginActionRemovedEventArgs>(OnPluginActionRemoved);
            this.eventMessenger.Unsubscribe<ComponentRemovedEventArgs>(OnPluginRemoved);
        }

        public override void Clear()
        {
            base.Clear();

            // Clearing the cache raises no PluginActionsChanged.
            this.pluginActions.Write(actions => actions.Clear());
        }

        public IReadOnlyList<PluginAction> GetPluginActions(Func<PluginAction, bool> filter = null)
        {
            // Without a filter a copy of the whole guarded list is returned, so callers do not
            // see later changes to it.
            return this.pluginActions.Read(actions => filter != null ? actions.Where(filter).ToList() : actions.ToList());
        }

        #endregion Public

        #region Protected

        protected override async Task FlushInternalAsync(ServerId serverId, CancellationToken ct, params object[] parameters)
        {
            var languageCode = this.localizationService.GetLanguageCodeSetting();
            // Fetched outside the guard, using the current language code setting; the whole list
            // for this server is reconciled below.
            var responseDtos = await this.pluginActionFacade.GetPluginActionsAsync(new(serverId), languageCode, ct);
            var actions = responseDtos.Convert(Converter.ConvertDtoToPluginAction);

            Log.Debug($"Plugin actions received from servers:\r\n{JsonConvert.SerializeObject(actions.Select(pa => new { pa.ServerId, pa.PluginId, pa.PluginActionId }))}");

            var addedPluginActions = new List<PluginAction>();
            var updatedPluginActions = new List<PluginAction>();
            // Assigned only inside the Write callback, and the check after the callback reads it,
            // so it depends on Write running the callback before returning.
            IList<PluginAction> removedPluginActions = null;

            this.pluginActions.Write(allActions =>
            {
                // Starts as every cached action of this server. Each one the server still reports
                // is taken out, so what is left at the end is gone from the server. Example: the
                // cache holds A and B and the server returns B and C, so B is updated, C is added
                // and A is removed.
                removedPluginActions = allActions.Where(p => serverId == p.ServerId).ToList();

                foreach (var action in actions)
                {
                    var removedAction = removedPluginActions.FirstOrDefault(p => p.ServerId == action.ServerId
                        && p.PluginId == action.PluginId
                        && p.PluginActionId == action.PluginActionId);

                    if (removedAction == null)
                    {
                        allActions.Add(action);
                        addedPluginActions.Add(action);
                    }
                    else
                    {
                        // The cached instance is updated in place and stays in the list, so the
                        // object callers already hold is the one that gets reported.
                        removedAction.Update(action, null, true);
                        updatedPluginActions.Add(removedAction);
                        removedPluginActions.Remove(removedAction);
                    }
                }

                foreach (var removedAction in removedPluginActions)
                {
                    // Leftover candidates are the actions this server no longer reports.
                    allActions.Remove(removedAction);
                }
            });

            if (addedPluginActions.Any() || updatedPluginActions.Any() || removedPluginActions.Any())
            {
                // Added, updated and removed actions are raised together in that order, once per
                // flush, and only when something changed.
                var allChangedActions = addedPluginActions.Concat(updatedPluginActions).Concat(removedPluginActions).ToList();
                this.PluginActionsChanged?.Invoke(this, new(allChangedActions));
            }
        }

        protected override void OnServerRemoved(ServerId serverId)
        {
            base.OnServerRemoved(serverId);

            // Drops every cached action of the removed server without asking it, and reports them
            // only if there were any.
            List<PluginAction> removedActions = null;

            this.pluginActions.Write(actions =>
            {
                removedActions = actions.Where(a => a.ServerId == serverId).ToList();
                foreach (var action in removedActions)
                {
                    actions.Remove(action);
                }
            });

            if (removedActions.Any())
            {
                this.PluginActionsChanged?.Invoke(this, new(removedActions));
            }
        }

        #endregion Protected

        #region Private

        private void OnPluginActionAdded(PluginActionAddedEventArgs e)
        {
            Log.Debug($"Plugin action added serverId: {e.ServerId}, pluginId: '{e.PluginId}', pluginActionId: '{e.PluginActionId}'");
            // The task is not awaited, so the messenger callback returns before the server
            // answers.
            AddPluginActionAsync(e).FailOnFaulted();
        }

        private void OnPluginActionUpdated(PluginActionUpdatedEventArgs e)
        {
            Log.Debug($"Plugin action updated serverId: {e.ServerId}, pluginId: '{e.PluginId}', pluginActionId: '{e.PluginActionId}'");
            UpdatePluginActionAsync(e).FailOnFaulted();
        }

        private void OnPluginActionRemoved(PluginActionRemovedEventArgs e)
        {
            Log.Debug($"Plugin action removed serverId: {e.ServerId}, pluginId: '{e.PluginId}', pluginActionId: '{e.PluginActionId}'");
            // Removal needs no server call and runs synchronously.
            RemovePluginAction(e);
        }

        private void OnPluginRemoved(ComponentRemovedEventArgs e)
        {
            Log.Debug($"Plugin removed serverId: {e.ServerId}");

            // A full flush of that server removes any cached action the server no longer returns.
            this.FlushAsync(e.ServerId).FailOnFaulted();
        }

        private async Task AddPluginActionAsync(PluginActionEventArgs e)
        {
            var languageCode = this.localizationService.GetLanguageCodeSetting();
            var request = new PluginActionRequestDto(e.ServerId, e.PluginId, e.PluginActionId, languageCode);
            // Fetched before entering the guard; a null result ends the add without touching the
            // cache.
            var pluginAction = await this.TryGetPluginActionGuardedAsync(request);

            Log.Debug($"Add plugin action to cache: Plugin action received from server:\r\n{JsonConvert.SerializeObject(pluginAction)}");

            if (pluginAction == null)
            {
                return;
            }

            PluginAction addedAction = null;

            this.pluginActions.Write(actions =>
            {
                // The cache may already hold this action, for example from a flush that ran during
                // the fetch; then nothing is added and no event is raised.
                if (actions.FirstOrDefault(a => a.ServerId == e.ServerId && a.PluginId == e.PluginId && a.PluginActionId == e.PluginActionId) != null)
                {
                    return;
                }

                // Converted only after the duplicate check passes, inside the same Write callback
                // as the add.
                addedAction = pluginAction.ConvertDtoToPluginAction();
                actions.Add(addedAction);
            });

            if (addedAction != null)
            {
                this.PluginActionsChanged?.Invoke(this, new(new[] { addedAction }));
            }
        }

        private async Task UpdatePluginActionAsync(PluginActionEventArgs e)
        {
            var languageCode = this.localizationService.GetLanguageCodeSetting();
            var request = new PluginActionRequestDto(e.ServerId, e.PluginId, e.PluginActionId, languageCode);
            var pluginAction = await this.TryGetPluginActionGuardedAsync(request);

            Log.Debug($"Update plugin action to cache: Plugin action received from server:\r\n{JsonConvert.SerializeObject(pluginAction)}");

            if (pluginAction == null)
            {
                return;
            }

            PluginAction updatedAction = null;

            this.pluginActions.Read(actions =>
            {
                // Only an action already in the cache is updated; an update for an action that is
                // not cached is dropped rather than added.
                updatedAction = actions.FirstOrDefault(a => a.ServerId == e.ServerId && a.PluginId == e.PluginId && a.PluginActionId == e.PluginActionId);
                updatedAction?.Update(pluginAction.ConvertDtoToPluginAction(), null, true);
            });

            if (updatedAction != null)
            {
                this.PluginActionsChanged?.Invoke(this, new(new[] { updatedAction }));
            }
        }

        private async Task<GetPluginActionResponseDto> TryGetPluginActionGuardedAsync(PluginActionRequestDto request)
        {
            try
            {
                return await this.pluginActionFacade.TryGetPluginActionAsync(request);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // Non-fatal failures are logged and turned into null, so the add and update paths
                // simply return.
                Log.Warn($"Fetching plugin action {request.PluginActionId} of {request.PluginId} in {request.ServerId} not successful.", exception);
                return null;
            }
        }

        private void RemovePluginAction(PluginActionEventArgs e)
        {
            PluginAction removedAction = null;

            this.pluginActions.Write(actions =>
            {
                // Removing an action that is not cached changes nothing and raises no event.
                removedAction = actions.FirstOrDefault(a => a.ServerId == e.ServerId && a.PluginId == e.PluginId && a.PluginActionId == e.PluginActionId);
                if (removedAction == null)
                {
                    return;
                }

                actions.Remove(removedAction);
            });

            if (removedAction != null)
            {
                this.PluginActionsChanged?.Invoke(this, new(new[] { removedAction }));
            }
        }

        #endregion Private
    }
}
