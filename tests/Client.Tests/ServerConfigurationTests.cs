using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Cache.Private;
using Client.Configuration.Server.General;
using Client.Configuration.Server.Update.SystemUpdateStatus;
using Client.Configuration.Server.Update.SystemUpdateStatus.Private;
using Client.Configuration.Server.UserPermission.Private.Edit;
using Client.Configuration.Tab;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using WindowsClientApi.Common.InternetPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerSettings;
using WindowsClientApi.Common.UserHandling;
using Xunit;
using IOPrivilegeViewModel = Client.Configuration.Server.UserPermission.Privilege.IOPrivilegeViewModel;

namespace Client.Tests
{
    /// <summary>
    /// Server configuration: settings loaded for a second server, the storage location saved after a failed load, the
    /// update link with a server whose permissions are not cached yet, and the camera and I/O port rights of a user.
    /// The client's Resources answer each key with its name while these run (see DeviceManagementCollection).
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class ServerConfigurationTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId ServerA = new ServerId(new Guid("aaaaaaaa-0000-0000-0000-000000000065"));
        private static readonly ServerId ServerB = new ServerId(new Guid("bbbbbbbb-0000-0000-0000-000000000065"));

        private readonly object previousResources;

        public ServerConfigurationTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public async Task InternetAccess_LoadingASecondServerWithAnotherValue_SavesNothing()
        {
            var saves = 0;
            var facade = Fake<IInternetPermissionFacade>.Create((name, args) =>
                name == "GetAllowInternetAccessAsync" ? Task.FromResult((ServerIdDto)args[0] == (ServerIdDto)ServerA)
                : name == "SetAllowInternetAccessAsync" ? Task.FromResult(++saves)
                : null);
            var internetAccess = new ServerInternetAccessViewModel(ServerA, null, Fake<IEventMessenger>.Create(), facade);

            await internetAccess.LoadServerInternetAccessSettingsAsync(ServerA, CancellationToken.None);
            await internetAccess.LoadServerInternetAccessSettingsAsync(ServerB, CancellationToken.None);

            Assert.False(internetAccess.AllowInternetAccess);
            Assert.Equal(0, saves);
        }

        [Fact]
        public async Task BodyWornStorageLocation_AfterAFailedSettingsLoad_IsSaved()
        {
            BodyWornCorruptRecordingStorageLocationDto saved = null;
            var disk = new BodyWornCorruptRecordingDiskDto(@"D:\", true, true) { HasEnoughFreeSpace = true };
            var facade = Fake<IBodyWornCorruptRecordingSettingsFacade>.Create((name, args) =>
            {
                switch (name)
                {
                    case "GetAccessibleLocalDisksAsync":
                        return Task.FromResult<IEnumerable<BodyWornCorruptRecordingDiskDto>>(new[] { disk });
                    case "GetBodyWornCorruptRecordingStorageLocationAsync":
                        throw new TimeoutException();
                    case "SetBodyWornCorruptRecordingStorageLocationAsync":
                        saved = (BodyWornCorruptRecordingStorageLocationDto)args[0];
                        return Task.FromResult(0);
                    default:
                        return null;
                }
            });
            var bodyWorn = new ServerBodyWornViewModel(facade, Fake<IDispatcherService>.Create(), null);
            await bodyWorn.LoadBodyWornCorruptRecordingSettingsAsync(ServerA, CancellationToken.None);

            bodyWorn.SelectedLocalDisk = disk;
            bodyWorn.DirectoryName = "Recordings";
            bodyWorn.UpdateStorageLocationCommand.Execute(null);

            Assert.NotNull(saved);
            Assert.Equal(@"D:\", saved.DiskRootPath);
            Assert.Equal("Recordings", saved.RecordingDirectory);
        }

        [Fact]
        public async Task UpdateLink_WithAConnectedServerWhosePermissionsAreNotCachedYet_IsHiddenWithoutFault()
        {
            var updates = Fake<ISystemUpdateCheckService>.Create((name, args) => name == "get_UpdateAvailable" ? (object)true : null);
            var servers = Fake<IServerInformationService>.Create((name, args) => name == "GetAllConnectionStates"
                ? new Dictionary<ServerId, ServerConnectionState> { [ServerA] = ServerConnectionState.Connected }
                : null);
            var statusBar = new SystemUpdateStatusBarViewModel(updates, Fake<IConfigurationPageService>.Create(),
                new CacheService(Fake<IRemoteServerConnectionService>.Create()), servers);

            await statusBar.OnLoadedAsync();

            Assert.False(statusBar.SystemUpdateAvailable);
        }

        [Fact]
        public void CameraFullAccess_OnAPtzCameraWithPtzAccessAlready_KeepsItsPriority()
        {
            var privileges = new CameraPrivilegesDto
            {
                IsPtzCapable = true,
                Access = new ChangeAwareDto<bool?>(true),
                Ptz = new ChangeAwareDto<bool?>(true),
                PtzPriority = new ChangeAwareDto<uint?>(3),
                AudioIn = new ChangeAwareDto<bool?>(false),
                AudioOut = new ChangeAwareDto<bool?>(false),
                ManualRecording = new ChangeAwareDto<bool?>(false),
            };
            var camera = new CameraPrivilegeViewModel(privileges, () => new object[0], () => { }, false);

            camera.HasFullAccess = true;

            Assert.True(camera.HasFullAccess);
            Assert.Equal(3u, privileges.PtzPriority.Value);
        }

        [Fact]
        public void OutputPortWriteAccess_GrantedWithReadOff_GrantsReadToo()
        {
            var privileges = new IOPortPrivilegesDto
            {
                IsOutput = true,
                ReadAccess = new ChangeAwareDto<bool?>(false),
                WriteAccess = new ChangeAwareDto<bool?>(false),
            };
            var port = new IOPrivilegeViewModel(privileges, () => new object[0]);

            port.HasWriteAccess = true;

            Assert.True(privileges.ReadAccess.Value);
            Assert.True(port.HasFullAccess);
        }
    }
}
