/*
 * Keeps track of which server is currently selected and tells subscribers when that choice
 * changes. Server added and removed notifications feed into the SelectedServerId setter. The
 * setter raises a changing event, logs, stores the new id and then raises the changed events.
 * Every event goes through the dispatcher service onto the UI thread at background priority. Which
 * changed events fire depends on the system-server development feature.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;

namespace Telvonex.ClientCommunication.Servers.Private
{
    [SingleInstance]
    internal class ServerSelectionService : IServerSelectionService, IServerChangeObserver
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IDevelopmentFeatures developmentFeatures;
        /// <summary>
        /// Holds the default ServerId value until a server is selected through the setter or a
        /// notification.
        /// </summary>
        private ServerId selectedServerId;

        public ServerSelectionService(IDispatcherService dispatcherService, IDevelopmentFeatures developmentFeatures)
        {
            this.dispatcherService = dispatcherService;
            this.developmentFeatures = developmentFeatures;
        }

        public event EventHandler<SelectedServerChangedEventArgs> SelectedServerChanging;
        public event EventHandler<SelectedServerChangedEventArgs> SelectedServerChanged;
        public event EventHandler<SelectedServerChangedEventArgs> SystemSelectedServerChanged;

        public ServerId SelectedServerId
        {
            get { return selectedServerId; }
            set
            {
                // Assigning the same id again does nothing, so a repeated selection produces no
                // events and no log entry.
                if (selectedServerId != value)
                {
                    var eventArgs = new SelectedServerChangedEventArgs(selectedServerId, value);
                    OnSelectedServerChanging(eventArgs);
                    Log.Info("Selected server has been changed, old:{0}, new:{1}", selectedServerId, value);
                    selectedServerId = value;
                    OnSelectedServerChanged(eventArgs);
                }
            }
        }

        public void NotifyServerAdded(ServerId serverId)
        {
            // Only fills an empty selection, so an existing choice is never replaced by a newly
            // added server.
            if (SelectedServerId == ServerId.Empty)
            {
                SelectedServerId = serverId;
            }
        }

        public void NotifyServersRemoving(IEnumerable<ServerId> removedServerIds, IEnumerable<ServerId> remainingServerIds)
        {
            if (removedServerIds.Contains(SelectedServerId))
            {
                // Falls back to the first remaining server, or to the default ServerId value when
                // none remain, and raises the changing and changed events through the setter.
                SelectedServerId = remainingServerIds.FirstOrDefault();
            }
        }

        protected virtual void OnSelectedServerChanging(SelectedServerChangedEventArgs e)
        {
            RaiseEvent(SelectedServerChanging, e);
        }

        protected virtual void OnSelectedServerChanged(SelectedServerChangedEventArgs e)
        {
            Log.Debug("Sending selection changed");
            // In system-server mode SystemSelectedServerChanged fires only for the first
            // selection, when the old id was Empty. In normal mode it fires on every change. In
            // both modes it is raised before SelectedServerChanged.
            if (developmentFeatures.SystemServer)
            {
                if (e.OldServerId == ServerId.Empty)
                {
                    Log.Debug("Sending SystemSelectedServerChanged changed In system server mode");
                    RaiseEvent(SystemSelectedServerChanged, e);
                }
                RaiseEvent(SelectedServerChanged, e);
            }
            else
            {
                Log.Debug("Sending selection changed In normal mode");
                RaiseEvent(SystemSelectedServerChanged, e);
                RaiseEvent(SelectedServerChanged, e);
            }
        }

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs) where T : EventArgs
        {
            // The handler delegate is read when the change happens, so subscribers added after
            // that point do not get this event.
            if (eventHandler != null)
            {
                dispatcherService.DispatchOnUIThread(() => eventHandler.Invoke(this, eventArgs), DispatcherPriority.Background);
            }
        }
    }
}
