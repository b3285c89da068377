/*
 * Forwards component status-update events for one watched server and component to a
 * caller-supplied callback. Start stores the callback, clears any watched component and subscribes
 * to the messenger. Watch sets the server and component to match, and Stop unsubscribes and clears
 * the callback and component. Every state change and filter check goes through OnUIThread, so
 * these fields are read and written on the UI thread. Nothing is reported until Watch follows
 * Start, because Start leaves the component ID null.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using System;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Components;

namespace Client.Common.Cache.ComponentWebPages.Control
{
    /// <summary>
    /// Relays component status updates to the caller, only for the watched
    /// component and only while watching is active.
    /// </summary>
    public class ComponentStatusWatcher : IComponentStatusWatcher
    {
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;

        private ServerId watchedServerId;
        private string watchedComponentId;
        private Action onComponentStatusChanged;

        public ComponentStatusWatcher(
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService)
        {
            this.eventMessenger = eventMessenger;
            this.dispatcherService = dispatcherService;
        }

        public void Start(Action onComponentStatusChanged)
        {
            OnUIThread(() => BeginWatching(onComponentStatusChanged));
        }

        public void Watch(ServerId serverId, string componentId)
        {
            OnUIThread(() => SetWatch(serverId, componentId));
        }

        public void Stop()
        {
            OnUIThread(EndWatching);
        }

        /// <summary>
        /// Runs the action inline on the UI thread; otherwise it is queued, so a Start, Watch or
        /// Stop made from another thread has not taken effect yet when that call returns.
        /// </summary>
        private void OnUIThread(Action action)
        {
            if (dispatcherService.CheckAccess())
            {
                action();
                return;
            }

            dispatcherService.BeginDispatchOnUIThread(action);
        }

        private void BeginWatching(Action reportComponentStatusChanged)
        {
            onComponentStatusChanged = reportComponentStatusChanged;
            watchedComponentId = null;
            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
        }

        private void SetWatch(ServerId serverId, string componentId)
        {
            watchedServerId = serverId;
            watchedComponentId = componentId;
        }

        private void EndWatching()
        {
            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
            onComponentStatusChanged = null;
            watchedComponentId = null;
        }

        private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs e)
        {
            // The IDs are copied out first, so the queued lambda captures only these two values
            // and not the event args.
            Guid updatedServerId = e.ServerId;
            string updatedComponentId = e.ComponentId;

            OnUIThread(() => ReportIfWatched(updatedServerId, updatedComponentId));
        }

        private void ReportIfWatched(Guid updatedServerId, string updatedComponentId)
        {
            if (string.IsNullOrEmpty(watchedComponentId))
            {
                return;
            }

            // The event carries a raw Guid, so it is cast to ServerId before comparing it with the
            // watched server.
            if ((ServerId)updatedServerId != watchedServerId)
            {
                return;
            }

            // Unit summaries use the server ID as ComponentId. Those should refresh
            // the selected unit-server choices, while server-wide summaries have an
            // empty ComponentId and should not refresh a component choices list.
            if (string.IsNullOrEmpty(updatedComponentId)
                || !string.Equals(updatedComponentId, watchedComponentId, StringComparison.Ordinal))
            {
                return;
            }

            // The callback may be null if Watch is called after Stop, which sets a component again
            // without a callback.
            onComponentStatusChanged?.Invoke();
        }
    }
}
