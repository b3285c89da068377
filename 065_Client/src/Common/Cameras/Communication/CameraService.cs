/*
 * Relays camera notifications pushed for one server to local listeners, and creates the task that
 * fetches that server's cameras. The constructor stores the server's id and subscribes four
 * handlers on the shared event messenger. Each subscription has a filter, so only events whose
 * ServerId matches reach this instance. Each handler logs the server id and re-raises the event
 * with this service as sender. The flush handler drops its argument and raises FlushRequired with
 * empty args.
 */
using System;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;

namespace Client.Common.Cameras.Communication
{
    public class CameraService : ServiceBase
    {
        private readonly ServerId serverId;

        public CameraService(IRemoteServer remoteServer, IEventMessenger eventMessenger)
			: base(remoteServer)
        {
            this.serverId = remoteServer.ServerId;

            // The filter lambdas read this.serverId, so it must be assigned before subscribing;
            // when several services share one messenger, each one sees only its own server's
            // events.
            eventMessenger.Subscribe<CameraFlushRequiredEventArgs>(OnFlushRequired, e => e.ServerId == this.serverId);
            eventMessenger.Subscribe<RecordingStatesEventArgs>(OnRecordingStatesChanged, e => e.ServerId == this.serverId);
            eventMessenger.Subscribe<CameraNetworkStatusEventArgs>(OnCameraNetworkStatusChanged, e => e.ServerId == this.serverId);
			eventMessenger.Subscribe<MaintenanceEventArgs>(OnCameraMaintenanceStatusChanged, e => e.ServerId == this.serverId);
        }

		/// <summary>
		/// Each event starts with an empty delegate, so raising it with no subscribers needs no
		/// null check.
		/// </summary>
		public event EventHandler FlushRequired = delegate { };
		public event EventHandler<RecordingStatesEventArgs> RecordingStatesChanged = delegate { };
		public event EventHandler<CameraNetworkStatusEventArgs> CameraNetworkStatusChanged = delegate { };
		public event EventHandler<MaintenanceEventArgs> CameraMaintenanceStatusChanged = delegate { };

        /// <summary>
        /// A new task is built on each call; the caller runs it and then reads Cameras and
        /// CamerasWithNoAccess from it.
        /// </summary>
        public FindAllCamerasTask CreateFindAllCamerasTask()
        {
            return new FindAllCamerasTask(RemoteServer);
        }

        protected virtual void OnFlushRequired(CameraFlushRequiredEventArgs e)
        {
            Log.Debug("OnFlushRequired - " + this.serverId);

			this.FlushRequired(this, EventArgs.Empty);
        }

        protected virtual void OnRecordingStatesChanged(RecordingStatesEventArgs e)
        {
            Log.Debug("OnRecordingStatesChanged - " + this.serverId);

			this.RecordingStatesChanged(this, e);
        }

        protected virtual void OnCameraNetworkStatusChanged(CameraNetworkStatusEventArgs e)
        {
            Log.Debug("OnCameraNetworkStatusChanged - " + this.serverId);

			this.CameraNetworkStatusChanged(this, e);
        }

		protected virtual void OnCameraMaintenanceStatusChanged(MaintenanceEventArgs e)
		{
			Log.Debug("OnCameraMaintenanceStatusChanged - " + this.serverId);

			this.CameraMaintenanceStatusChanged(this, e);
		}
    }
}
