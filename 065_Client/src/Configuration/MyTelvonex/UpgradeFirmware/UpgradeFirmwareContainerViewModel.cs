/*
 * Shows firmware upgrade settings together with an account panel as one configuration item,
 * keeping both children pointed at whichever server the shared server selector picks. On load it
 * subscribes to server-selection and account events and pushes the currently selected server, if
 * there is one, to both children; unloading removes those subscriptions. Account changes from the
 * account panel are forwarded into the firmware settings. Access, search filtering and server
 * permission checks are all built by combining the two children.
 */
using Client.Configuration.Tab;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.MyTelvonex.Account;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.MyTelvonex.UpgradeFirmware
{
    internal class UpgradeFirmwareContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        public UpgradeFirmwareContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, MyTelvonexAccountViewModel telvonexAccountProvider, UpgradeFirmwareSettingsViewModel upgradeFirmwareProvider)
        {
            MyTelvonexAccountViewModel = telvonexAccountProvider;
            UpgradeFirmwareSettingsViewModel = upgradeFirmwareProvider;
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The selector receives this item's combined permission check as a delegate, so its
            // permission test is the same rule as HasAccess below.
            ServerSelectionViewModel.HasPermission = HasAccess;
        }

        public override string HelpIdentifier => "upgrade_firmware_settings.html";
        public override string Title => Resources.FirmwareUpgradeSettings_Title;

        public override string ToolTip => Resources.UpgradeFirmware_ToolTip;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.UpgradeFirmware;

        public MyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; }

        public UpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscriptions are made on load and removed in OnUnloaded, so each OnLoaded must be
            // matched by one OnUnloaded or the handlers run more than once per event.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            MyTelvonexAccountViewModel.AccountChanged += OnAccountChanged;

            var serverId = ServerSelectionViewModel.SelectedServerId;
            // An empty id means no server is selected yet; both children then keep their current
            // state until a ServerSelectionChanged event arrives.
            if (serverId != ServerId.Empty)
            {
                MyTelvonexAccountViewModel.ChangeServer(serverId);
                UpgradeFirmwareSettingsViewModel.ChangeServer(serverId);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            MyTelvonexAccountViewModel.AccountChanged -= OnAccountChanged;
        }

        public override object[] GetFilterableObjects()
        {
            // Starts with this item's own texts so searching for its title, tooltip or group finds
            // it, then appends whatever the children expose.
            var filterableItems = new List<object>
            {
                Title,
                ToolTip,
                Group
            };
            filterableItems.AddRange(MyTelvonexAccountViewModel.GetFilterableObjects());
            filterableItems.AddRange(UpgradeFirmwareSettingsViewModel.GetFilterableObjects());

            return filterableItems.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Both children must grant access: if the account check passes but the firmware check
            // fails, the result is false.
            return MyTelvonexAccountViewModel.HasAccess(permissions) && UpgradeFirmwareSettingsViewModel.HasAccess(permissions);
        }

        private void OnAccountChanged(object? sender, EventArgs<MyTelvonexAccountDto?> e)
        {
            // The account data may be null, and it is passed on unchanged for the settings to
            // handle.
            UpgradeFirmwareSettingsViewModel.UpdateMyTelvonexAccount(e.Data);
        }

        private void OnServerSelectionChanged(object? sender, ServerSelectionChangedEventArgs e)
        {
            // Unlike OnLoaded, there is no empty-id check here, so the selected id is forwarded
            // exactly as the event reports it.
            MyTelvonexAccountViewModel.ChangeServer(e.SelectedServerId);
            UpgradeFirmwareSettingsViewModel.ChangeServer(e.SelectedServerId);
        }
    }
}
