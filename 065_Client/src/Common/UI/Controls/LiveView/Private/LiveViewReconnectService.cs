/*
 * Forwards camera-reconnect messages from the event messenger to listeners of ReconnectCamera, but
 * only for one camera on one server. A control calls SetProviders with delegates that report its
 * current camera id and server. Each incoming message is checked against what those delegates
 * return at that moment, and only a match raises the event. ResetProviders stops all forwarding
 * until providers are set again.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using System;
using WindowsClientApi.VideoSourceHandling.LiveViewStreaming;
using WindowsClientApi.Video.LiveViewStreaming;

namespace Client.Common.UI.Controls.LiveView.Private
{
    /// <summary>
    /// Service responsible for transporting LiveStreamingService RTSP events to interested controls
    /// </summary>
    [SingleInstance]
    public class LiveViewReconnectService : ILiveViewReconnectService
    {
        private Func<int> cameraIdProvider;
        private Func<ServerId> serverIdProvider;

        public LiveViewReconnectService(IEventMessenger eventMessenger)
        {
            // An empty handler means raising the event needs no null check, even when no one has
            // subscribed.
            ReconnectCamera += (_, _) => { };
            eventMessenger.SubscribeOnUIThread<ReconnectCamerasDtoEventArgs>(OnReconnectCameras);
        }

        public event EventHandler ReconnectCamera;

        public void SetProviders(Func<int> cameraId, Func<ServerId> serverId)
        {
            cameraIdProvider = cameraId;
            serverIdProvider = serverId;
        }

        public void ResetProviders()
        {
            cameraIdProvider = null;
            serverIdProvider = null;
        }

        private void OnReconnectCameras(ReconnectCamerasDtoEventArgs e)
        {
            // With either provider unset, no control is registered, so the message is dropped.
            if (cameraIdProvider == null || serverIdProvider == null) return;

            var cameraId = cameraIdProvider();
            var serverId = serverIdProvider();
            if (e.CameraIds.Contains(cameraId) && e.ServerId == serverId)
                ReconnectCamera(this, EventArgs.Empty);
        }
    }
}
