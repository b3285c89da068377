/*
 * Configuration item for device warranty under the connected-services settings. It pairs a
 * warranty settings view model with a server-selection view model, and both are received through
 * the constructor. It supplies the fixed help file, title, tooltip and sort position that the
 * configuration tab shows. The server-selection view model's permission check is routed to the
 * inherited HasAccess. Help topic and automation id are left empty.
 */
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;

namespace Client.Configuration.ConnectedServices.DeviceWarranty
{
    internal class DeviceWarrantyContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        public override string HelpIdentifier => "device_warranty.html";
        public override string HelpTopic => string.Empty;
        public override string AutomationId => string.Empty;

        public DeviceWarrantyContainerViewModel(
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel
            , DeviceWarrantySettingsViewModel deviceWarrantyProvider)
        {
            DeviceWarrantySettingsViewModel = deviceWarrantyProvider;
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // Each server the selection control asks about is checked through HasAccess from the
            // base class, so the control's permission rule follows this configuration item.
            ServerSelectionViewModel.HasPermission =
                ( v ) => HasAccess(v);             
        }

        #region Property Implementations

        public override string Title => Properties.Resources.DeviceWarrantyConfigure_Title;

        public override string ToolTip => Properties.Resources.DeviceWarrantyConfigure_ToolTip;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.DeviceWarranty;

        public DeviceWarrantySettingsViewModel DeviceWarrantySettingsViewModel { get; }

        /// <summary>
        /// Stored through the base class's Get/Set property store, so assignment goes through that
        /// store's Set rather than a private field.
        /// </summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel { get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value); }

        #endregion

    }
}
