/*
 * Presents a firmware upgrade settings view model as one entry of the connected services
 * configuration and pairs it with a server selection control. While the item is loaded, it listens
 * to the control's events. A new server selection is passed to the settings through ChangeServer,
 * a Connected state triggers Update, and any other connection state sets IsEnabled to false.
 * OnLoaded must run before these events reach the settings, and OnUnloaded removes the handlers so
 * the control stops calling into this item. Access checks and filter text are both delegated to
 * the settings view model.
 */
using System.Collections.Generic;
using System.Windows;

using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
namespace Client.Configuration.ConnectedServices.UpgradeFirmware
{
    internal class UpgradeFirmwareContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        public UpgradeFirmwareContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, UpgradeFirmwareSettingsViewModel upgradeFirmwareProvider, IViewService viewService)
            :base(viewService)
        {
            this.UpgradeFirmwareSettingsViewModel = upgradeFirmwareProvider;

            this.ServerSelectionViewModel = serverSelectionControlViewModel;
            // The control is given this item's own HasAccess, which defers to the settings view
            // model, so both judge permissions by the same rule.
            this.ServerSelectionViewModel.HasPermission = HasAccess;
        }        

        /// <inheritdoc/>
        public override string HelpTopic
        {
            get { return "firmware-upgrade-settings"; }
        }

        /// <inheritdoc/>
        public override string AutomationId
        {
            get
            {
                return "upgrade_fw_settings_config_item";
            }
        }

        /// <inheritdoc/>
        public override string TelemetryName
        {
            get
            {
                return UserInteractionTelemetryResources.FirmwareUpgradeSettings;
            }
        }

        /// <inheritdoc/>
        public override string Title
        {
            get
            {
                return Resources.FirmwareUpgradeSettings_Title;
            }
        }

        /// <inheritdoc/>
        public override string ToolTip
        {
            get
            {
                return Resources.UpgradeFirmware_ToolTip;
            }
        }

        /// <inheritdoc/>
        public override ConfigureItemId NavigationId
        {
            get
            {
                return ConfigureItemId.UpgradeFirmware;
            }
        }

        /// <summary>
        /// Gets the UpgradeFirmwareSettingsViewModel
        /// </summary>
        public UpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; }

        /// <summary>
        /// Gets the server selection view model.
        /// </summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            // Backed by the inherited Get/Set storage rather than a field; only the constructor
            // assigns it, through the private setter.
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }


        /// <inheritdoc/>
        public override void OnLoaded()
        {
            base.OnLoaded();
            this.ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged += this.OnSelectedServerConnectionStatusChanged;

            // A server may already be selected before the handlers were attached, so it is pushed
            // to the settings here; ServerId.Empty means no selection and is skipped.
            ServerId serverId = this.ServerSelectionViewModel.SelectedServerId;
            if (serverId != ServerId.Empty)
            {
                this.UpgradeFirmwareSettingsViewModel.ChangeServer(serverId);
            }
        }
        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            base.OnUnloaded();           
            // Removing the same method groups added in OnLoaded prevents a later reload from
            // attaching each handler a second time.
            this.ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
            this.ServerSelectionViewModel.SelectedServerConnectionStateChanged -= this.OnSelectedServerConnectionStatusChanged;
        }

        /// <inheritdoc/>
        public override object[] GetFilterableObjects()
        {
            // The search text for this item is its own title, tooltip and group, followed by
            // whatever the settings view model exposes.
            List<object> items = new List<object>() { Title, ToolTip, Group };
            items.AddRange(UpgradeFirmwareSettingsViewModel.GetFilterableObjects());
            return items.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return UpgradeFirmwareSettingsViewModel.HasAccess(permissions);
        }

        /// <summary>
        /// Fires only between OnLoaded and OnUnloaded, and hands each newly selected server to the
        /// settings view model.
        /// </summary>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            this.UpgradeFirmwareSettingsViewModel.ChangeServer(e.SelectedServerId);
        }

        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Only the Connected state refreshes the settings; every other state disables them
            // until a Connected event arrives.
            if (e.NewConnectionState == Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected)
            {
                this.UpgradeFirmwareSettingsViewModel.Update();
            }
            else
            {
                this.UpgradeFirmwareSettingsViewModel.IsEnabled = false;
            }
        }
    }
}
