using System;
using System.Collections.Generic;
using System.Threading;
using Client.Common;
using Client.Common.AoaSettings;
using Client.Common.AoaSettings.Private;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.Private;
using Client.Common.Cameras.Data;
using Client.Configuration.Server.UserPermission;
using Client.Management.Common.Devices;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Services.Components;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The client caches and their helpers: cancellation linking, component status updates, the AOA settings
    /// dialog and the camera load coordinator.
    /// </summary>
    public class ViewsAndCacheTests
    {
        [Fact]
        public void AndLinkedToken_FirstTokenAlreadyCancelled_IsCancelledOnlyOnceAllAre()
        {
            using var first = new CancellationTokenSource();
            using var second = new CancellationTokenSource();
            first.Cancel();

            using var linked = new AndLinkedCancellationTokenSource(first.Token, second.Token);
            Assert.False(linked.Token.IsCancellationRequested);

            second.Cancel();
            Assert.True(linked.Token.IsCancellationRequested);
        }

        [Fact]
        public void ComponentStatusWatcher_ServerWideSummaryWithEmptyComponentId_DoesNotRefreshTheWatchedComponent()
        {
            var messenger = new EventMessenger();
            var watcher = new ComponentStatusWatcher(messenger, Fake<IDispatcherService>.Create((name, args) => name == "CheckAccess" ? (object)true : null));
            var refreshes = 0;
            watcher.Start(() => refreshes++);
            var summary = new ComponentStatusUpdatedEventArgs(string.Empty, null);
            watcher.Watch((ServerId)summary.ServerId, "unit-1");

            messenger.Publish(summary);
            Assert.Equal(0, refreshes);

            messenger.Publish(new ComponentStatusUpdatedEventArgs("unit-1", null));
            Assert.Equal(1, refreshes);
        }

        [Fact]
        public void AoaSettingsDialog_NoCameras_OpensWithTheNoCamerasTitle()
        {
            var dialog = new AoaSettingsWebViewModel(new List<AoaSettingsWebParameters>(), null, null, null, null);

            Assert.Equal("No cameras", dialog.Title);
        }

        [Fact]
        public void AoaSettingsDialog_ACameraIsSelected_TitleShowsTheCamerasName()
        {
            var server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000097"));
            var camera = new CameraModel(3, 1, server) { Name = "Door", Device = new DeviceModel(8, 1, server) { LinkAddress = "http://10.0.0.8/" } };

            var dialog = new AoaSettingsWebViewModel(
                new List<AoaSettingsWebParameters> { new AoaSettingsWebParameters(camera, new Uri("aoa", UriKind.Relative), "AOA settings") },
                null, null, null, null);

            Assert.Equal("Door", dialog.Title);
        }

        [Fact]
        public void CameraLoad_CameraNotAmongTheAccessibleOnes_EndsTheLoading()
        {
            var states = new List<bool>();
            var server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000097"));
            var coordinator = new CameraLoadCoordinator<Client.Common.UI.CameraViewModel>(
                Fake<ICameraCacheService>.Create((name, args) => name == "get_AccessibleCameras" ? new CameraModel[0] : null),
                (cameras, loaded, ct) => throw new InvalidOperationException("nothing to load"));
            coordinator.LoadingStateChanged += states.Add;

            coordinator.LoadAsync(new[] { new CameraId(5, server) }, CancellationToken.None).Wait();

            Assert.False(coordinator.IsAnyLoading);
            Assert.Equal(new[] { true, false }, states);
        }

        [Fact]
        public void CacheService_ServerWithTwoCachesRemoved_ItsReconnectionNoLongerThrows()
        {
            var server = new ServerId(new Guid("dddddddd-0000-0000-0000-000000000100"));
            EventHandler<ServerConnectionStateChangedEventArgs> stateChanged = null;
            var connection = Fake<IRemoteServerConnection>.Create((name, args) =>
            {
                if (name == "add_StateChanged")
                    stateChanged += (EventHandler<ServerConnectionStateChangedEventArgs>)args[0];
                if (name == "remove_StateChanged")
                    stateChanged -= (EventHandler<ServerConnectionStateChangedEventArgs>)args[0];
                return null;
            });
            var service = new CacheService(Fake<IRemoteServerConnectionService>.Create((name, args) => connection));
            // as the log-on registers a server's permission cache, under two types
            var permissionCache = Fake<IAcsUserPermissionCache>.Create();
            service.AddCache<IUserPermissionCache>(server, permissionCache);
            service.AddCache<IAcsUserPermissionCache>(server, permissionCache);

            service.RemoveCaches(server);

            Assert.Null(Record.Exception(() => stateChanged?.Invoke(connection, new ServerConnectionStateChangedEventArgs(server,
                ServerConnectionState.Connected, ServerConnectionState.ReconnectionAttemptStarted, default, null, null))));
        }
    }
}
