/*
 * Hosts four settings panels (account, remote access, firmware upgrade and health monitoring)
 * behind one server picker. The panels are created once at construction, and the picker is created
 * lazily on the first load. Each load attaches handlers and pushes the picked server to all four
 * panels, and each later pick does the same. Account changes go to the remote access and firmware
 * upgrade panels. OnUnloaded detaches the handlers again.
 */
using Client.Configuration.Tab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.MyTelvonex.Account;
using Client.Configuration.MyTelvonex.HealthMonitoring;
using Client.Configuration.MyTelvonex.RemoteAccess;
using Client.Configuration.MyTelvonex.UpgradeFirmware;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.MyTelvonex
{
    internal class ConnectedServicesViewModel : ServerConfigurationItemBase
    {
        private readonly Func<ServerSelectionControlParameters, IConfigServerSelectionControlViewModel> provider;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Generation counter that OnLoaded and OnUnloaded both increment. A deferred load callback
        /// runs only if no load or unload happened after it was queued.
        /// </summary>
        private int loadCount;

        public ConnectedServicesViewModel(Func<ServerSelectionControlParameters, IConfigServerSelectionControlViewModel> provider,
                                                    Func<MyTelvonexAccountViewModel> telvonexAccountProvider,
                                                    Func<RemoteAccessViewModel> remoteAccessProvider,
                                                    Func<UpgradeFirmwareSettingsViewModel> upgradeFirmwareSettingsProvider,
                                                    Func<HealthMonitoringViewModel> healthMonitoringProvider,
                                                    IDispatcherService dispatcherService)
        {
            this.provider = provider;
            this.dispatcherService = dispatcherService;
            MyTelvonexAccountViewModel = telvonexAccountProvider.Invoke();
            RemoteAccessViewModel = remoteAccessProvider.Invoke();
            UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsProvider.Invoke();
            HealthMonitoringViewModel = healthMonitoringProvider.Invoke();
        }

        public override string Title { get { return Resources.TelvonexConnectViewModel_Title; } }

        public override string ToolTip { get { return Resources.Configuration_TelvonexConnect_ToolTip; } }

        public override ConfigureItemSortOrder Order { get { return ConfigureItemSortOrder.TelvonexConnect; } }
        public MyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; }
       
        public RemoteAccessViewModel RemoteAccessViewModel { get; }
        
        public UpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; }

        public HealthMonitoringViewModel HealthMonitoringViewModel { get; }

        public IServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IServerSelectionControlViewModel>("ServerSelectionViewModel"); }
            private set { Set(value, "ServerSelectionViewModel"); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Example: OnLoaded moves the counter to 1 and captures 1. An OnUnloaded before the
            // callback runs moves it to 2, so the callback sees 1 != 2 and returns without
            // subscribing.
            var load = ++loadCount;

            // Deferred at ContextIdle priority, so it runs after the UI thread has handled queued
            // work of higher priority, such as layout and rendering.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (load != loadCount)
                {
                    return;
                }
                // Created once and kept across unloads. HasAccess is passed as the permission
                // predicate, so the picker's permission check requires access to all four panels.
                if (ServerSelectionViewModel is null)
                {
                    var parameters = new ServerSelectionControlParameters(true, HasAccess);
                    ServerSelectionViewModel = provider(parameters);
                }

                // Subscribed on every load. OnUnloaded removes these again, keeping one
                // subscription per load cycle.
                ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
                MyTelvonexAccountViewModel.AccountChanged += OnAccountChanged;

                var selectedServerId = ServerSelectionViewModel.SelectedServerId;
                // With no server picked (Empty), the panels keep whatever server they had.
                if (selectedServerId != ServerId.Empty)
                {
                    MyTelvonexAccountViewModel.ChangeServer(selectedServerId);
                    RemoteAccessViewModel.ChangeServer(selectedServerId);
                    UpgradeFirmwareSettingsViewModel.ChangeServer(selectedServerId);
                    HealthMonitoringViewModel.ChangeServer(selectedServerId);
                }
            }, DispatcherPriority.ContextIdle);
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Invalidates any load callback still queued, so it cannot subscribe after this
            // unload.
            loadCount++;

            // Null when the view is unloaded before the first deferred callback has created the
            // picker.
            if (ServerSelectionViewModel != null)
            {
                ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            }
            MyTelvonexAccountViewModel.AccountChanged -= OnAccountChanged;
        }

        public override object[] GetFilterableObjects()
        {
            // Search terms for this item: its own title, tooltip and group, followed by each
            // panel's terms.
            var list = new List<object> { Title, ToolTip, Group };
            list.AddRange(MyTelvonexAccountViewModel.GetFilterableObjects());
            list.AddRange(RemoteAccessViewModel.GetFilterableObjects());
            list.AddRange(UpgradeFirmwareSettingsViewModel.GetFilterableObjects());
            list.AddRange(HealthMonitoringViewModel.GetFilterableObjects());
            return list.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Short-circuits, so the first panel that denies access makes the result false.
            return MyTelvonexAccountViewModel.HasAccess(permissions)
                   && RemoteAccessViewModel.HasAccess(permissions)
                   && UpgradeFirmwareSettingsViewModel.HasAccess(permissions)
                   && HealthMonitoringViewModel.HasAccess(permissions);
        }

        private void OnAccountChanged(object sender, EventArgs<MyTelvonexAccountDto> e)
        {
            RemoteAccessViewModel.UpdateMyTelvonexAccount(e.Data);
            UpgradeFirmwareSettingsViewModel.UpdateMyTelvonexAccount(e.Data);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // Unlike the push in OnLoaded, this passes the id on without an Empty check.
            MyTelvonexAccountViewModel.ChangeServer(e.SelectedServerId);
            RemoteAccessViewModel.ChangeServer(e.SelectedServerId);
            UpgradeFirmwareSettingsViewModel.ChangeServer(e.SelectedServerId);
            HealthMonitoringViewModel.ChangeServer(e.SelectedServerId);
        }
    }
}
