using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Common.Cache;
using Client.Common.Firmware;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.ConnectedServices.HealthMonitoring;
using Client.Configuration.ConnectedServices.PribeVoUpdate;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.SystemTab.Private.Acm;
using Client.Configuration.SystemTab.Private.Firmware;
using Client.Configuration.SystemTab.Private.LogSettings;
using Client.Configuration.SystemTab.Private.MyTelvonex;
using Client.Configuration.SystemTab.Private.RestorePoint;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common.Remoting;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using WindowsClientApi.Services.TelvonexConnect;
using WindowsClientApi.Services.UpdateServiceAgent;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Connected services and System tab settings: a settings load that throws, a server switch while a schedule save
    /// or a health refresh is pending, the firmware interval set offline or after a failed load, and a server interval
    /// the page does not list. The client's Resources answer each key with its name while these run (see
    /// DeviceManagementCollection). Mono can't make an IViewService, so the pages get none.
    /// </summary>
    [Collection(DeviceManagementCollection.Name)]
    public class ConnectedServicesTests : IDisposable
    {
        private static readonly FieldInfo ResourceManagerField =
            typeof(Client.Properties.Resources).GetField("resourceMan", BindingFlags.NonPublic | BindingFlags.Static);

        private static readonly ServerId ServerA = new Guid("cccccccc-0000-0000-0000-00000000000a");
        private static readonly ServerId ServerB = new Guid("cccccccc-0000-0000-0000-00000000000b");

        private readonly object previousResources;

        public ConnectedServicesTests()
        {
            previousResources = ResourceManagerField.GetValue(null);
            ResourceManagerField.SetValue(null, new KeyNameResources());
        }

        public void Dispose()
        {
            ResourceManagerField.SetValue(null, previousResources);
        }

        [Fact]
        public async Task SystemPage_ALoadThatThrows_EndsLoadingAndReloadsOnReconnect()
        {
            EventHandler<ServerConnectionStateChangedEventArgs> connectionChanged = null;
            var servers = Fake<IServerInformationService>.Create((name, args) =>
            {
                if (name == "add_ServerConnectionStateChanged")
                    connectionChanged = (EventHandler<ServerConnectionStateChangedEventArgs>)args[0];
                return null;
            });
            var loads = 0;
            var logSettings = Fake<ILogSettingsViewModel>.Create((name, args) =>
                name == nameof(ILogSettingsViewModel.LoadSettingsAsync) && ++loads == 1 ? Task.FromException(new InvalidOperationException()) : null);
            var page = new AcmSystemControlViewModel(servers, logSettings, Fake<IRestorePointSettingsViewModel>.Create(),
                Fake<IMyTelvonexAccountViewModel>.Create(), Fake<IUpgradeFirmwareSettingsViewModel>.Create(), Fake<IDevelopmentFeatures>.Create());

            await Assert.ThrowsAsync<InvalidOperationException>(() => page.OnLoadedAsync());
            Assert.False(page.IsLoading);

            connectionChanged?.Invoke(servers, new ServerConnectionStateChangedEventArgs(ServerA, ServerConnectionState.Reconnecting,
                ServerConnectionState.Connected, default(CommunicationType), null, null));
            Assert.Equal(2, loads);
        }

        [Fact]
        public async Task UpdateSchedule_EditedThenServerSwitched_IsSavedOnTheEditedServer()
        {
            EventHandler<ServerSelectionChangedEventArgs> selectionChanged = null;
            var selection = Fake<IConfigServerSelectionControlViewModel>.Create((name, args) =>
            {
                if (name == "add_ServerSelectionChanged")
                    selectionChanged = (EventHandler<ServerSelectionChangedEventArgs>)args[0];
                return name == "get_SelectedServerId" ? (object)ServerA : null;
            });
            var savedOn = new List<Guid>();
            var facade = Fake<IUpdateServiceAgentFacade>.Create((name, args) =>
            {
                switch (name)
                {
                    case nameof(IUpdateServiceAgentFacade.GetScheduleAsync):
                        return Task.FromResult(new UpdateServiceAgentSettingsDto(true, TimeSpan.FromHours(3), (int)DayOfWeek.Monday));
                    case nameof(IUpdateServiceAgentFacade.GetUpdateVersionAsync):
                        return Task.FromResult(new UpdateServiceAgentDto("1.0", null, null, UpdateServiceAgentError.None, null, new string[0]));
                    case nameof(IUpdateServiceAgentFacade.ModifyScheduleAsync):
                        savedOn.Add(((ServerIdDto)args[0]).ServerId);
                        return null;
                }
                return null;
            });
            var page = new PribeVoUpdateContainerViewModel(selection, null, Fake<IProductInformation>.Create(), facade, Fake<IServerInformationService>.Create());
            await page.OnLoadedAsync();

            page.ScheduleTimeText = new DateTime(1, 1, 1, 5, 30, 0).ToShortTimeString();
            selectionChanged(selection, new ServerSelectionChangedEventArgs(ServerB));
            await Task.Delay(1500);

            Assert.Equal(new[] { (Guid)ServerA }, savedOn);
        }

        [Fact]
        public async Task HealthMonitoring_RefreshCancelledByAServerSwitch_IsNoFailure()
        {
            var dispatched = false;
            var facade = Fake<ITelvonexConnectFacade>.Create((name, args) =>
            {
                if (name != nameof(ITelvonexConnectFacade.GetStateAsync))
                    return null;
                if (((ServerIdDto)args[0]).ServerId != (Guid)ServerA)
                    return Task.FromResult(new TelvonexConnectStateDto(DeploymentAgentStateDto.Disabled, null, null));
                var ct = (CancellationToken)args[1];
                var reply = new TaskCompletionSource<TelvonexConnectStateDto>();
                ct.Register(() => reply.TrySetCanceled(ct));
                return reply.Task;
            });
            var dispatcher = Fake<IDispatcherService>.Create((name, args) =>
            {
                dispatched |= name == nameof(IDispatcherService.DispatchOnUIThread);
                return null;
            });
            var page = new HealthMonitoringViewModel(Fake<IConfigServerSelectionControlViewModel>.Create(), null, facade, null,
                Fake<IEventMessenger>.Create(), null, null, null, dispatcher, Fake<IServerInformationService>.Create());

            page.ChangeServer(ServerA);
            page.ChangeServer(ServerB);
            await Task.Delay(200);

            Assert.False(dispatched);
            Assert.True(page.IsEnabled);
        }

        [Fact]
        public async Task FirmwareSettings_OfflineNeverToEveryStartupWithoutAccount_IsSaved()
        {
            FirmwareSettingsDto saved = null;
            var settingsFacade = Fake<IFirmwareSettingsFacade>.Create((name, args) =>
            {
                if (name == nameof(IFirmwareSettingsFacade.GetFirmwareSettingsAsync))
                    return Task.FromResult(new FirmwareSettingsDto(CheckForUpdatesIntervalDto.Never, null, false, false, false));
                if (name == nameof(IFirmwareSettingsFacade.SetFirmwareSettingsAsync))
                    saved = (FirmwareSettingsDto)args[1];
                return null;
            });
            var firmwareFacade = Fake<IFirmwareFacade>.Create((name, args) =>
                name == nameof(IFirmwareFacade.GetLatestUpdateTimesAsync) ? Task.FromResult<IEnumerable<DateTime?>>(new DateTime?[] { null }) : null);
            var settings = SystemTabFirmwareSettings(settingsFacade, firmwareFacade);
            await settings.LoadSettingsAsync();

            settings.SelectedUpdateInterval = settings.UpdateIntervals.Single(i => i.Interval == CheckForUpdatesIntervalDto.EveryStartup);
            await ((IAsyncCommand)settings.SetCommand).ExecuteAsync(null);

            Assert.Equal(CheckForUpdatesIntervalDto.EveryStartup, saved?.CheckForUpdatesInterval);
        }

        [Fact]
        public async Task FirmwareSettings_SetAfterAFailedLoad_SendsNothingAndEndsSaving()
        {
            var sent = false;
            var settingsFacade = Fake<IFirmwareSettingsFacade>.Create((name, args) =>
            {
                if (name == nameof(IFirmwareSettingsFacade.GetFirmwareSettingsAsync))
                    // System.ServiceModel's CommunicationException, made by name (the test project has no WCF reference)
                    return Task.FromException<FirmwareSettingsDto>((Exception)Activator.CreateInstance(Type.GetType(
                        "System.ServiceModel.CommunicationException, System.ServiceModel, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true)));
                sent |= name == nameof(IFirmwareSettingsFacade.SetFirmwareSettingsAsync);
                return null;
            });
            var settings = SystemTabFirmwareSettings(settingsFacade);
            await settings.LoadSettingsAsync();

            await ((IAsyncCommand)settings.SetCommand).ExecuteAsync(null);

            Assert.False(sent);
            Assert.False(settings.IsSavingSettings);
        }

        [Fact]
        public async Task FirmwareInterval_NotListed_ToggleSavesTheServersIntervalAndCancelOnError()
        {
            const CheckForUpdatesIntervalDto serversInterval = (CheckForUpdatesIntervalDto)2;
            var permissions = new TotalUserPermissionsDto { CanManageSystem = true };
            var cache = Fake<ICacheService>.Create((name, args) =>
                name == nameof(ICacheService.GetCache) ? Fake<IUserPermissionCache>.Create((n, a) => n == "get_Permissions" ? permissions : null) : null);
            var saved = new TaskCompletionSource<FirmwareSettingsDto>();
            var settingsFacade = Fake<IFirmwareSettingsFacade>.Create((name, args) =>
            {
                if (name == nameof(IFirmwareSettingsFacade.GetFirmwareSettingsAsync))
                    return Task.FromResult<IReadOnlyList<FirmwareSettingsDto>>(new[] { new FirmwareSettingsDto(serversInterval, false, true, null) });
                if (name == nameof(IFirmwareSettingsFacade.SetFirmwareSettingsAsync))
                    saved.TrySetResult((FirmwareSettingsDto)args[1]);
                return null;
            });
            var settings = new Client.Configuration.ConnectedServices.UpgradeFirmware.UpgradeFirmwareSettingsViewModel(null, null,
                Fake<IFirmwareFacade>.Create(), Fake<IFirmwareCacheService>.Create(), settingsFacade, Fake<IProductInformation>.Create(),
                Fake<INewFirmwareNotificationService>.Create(), cache, null);
            settings.ChangeServer(ServerA);
            await Task.Delay(100);

            settings.IsParallel = true;

            Assert.Same(saved.Task, await Task.WhenAny(saved.Task, Task.Delay(5000)));
            Assert.Equal(serversInterval, saved.Task.Result.CheckForUpdatesInterval);
            Assert.True(saved.Task.Result.ExecuteInParallel);
            Assert.True(saved.Task.Result.CancelOnError);
        }

        private static UpgradeFirmwareSettingsViewModel SystemTabFirmwareSettings(IFirmwareSettingsFacade settingsFacade, IFirmwareFacade firmwareFacade = null)
        {
            return new UpgradeFirmwareSettingsViewModel(Fake<IServerInformationService>.Create(), Fake<IProductInformation>.Create(),
                Fake<IServerSelectionService>.Create(), Fake<ITelvonexFirmwareService>.Create(), Fake<INewFirmwareNotificationService>.Create(),
                settingsFacade, Fake<IUpdateFirmwareListService>.Create(), new Lazy<IFirmwareSettingsService>(() => Fake<IFirmwareSettingsService>.Create()),
                Fake<IEnableAutomaticNotificationService>.Create(), firmwareFacade ?? Fake<IFirmwareFacade>.Create());
        }
    }
}
