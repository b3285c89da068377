/*
 * Code-behind for a WPF control that lists devices in a grid and shows the server column only
 * while more than one server exists. Column defaults come from one static settings object built
 * from GetColumnSettings. Loaded attaches handlers to the server added and removed events and
 * Unloaded detaches them, with a flag keeping the two paired.
 */
using System.Windows;
using System.Windows.Controls;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Edit
{
    public partial class DeviceConfigurationView : UserControl
    {
        public static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings), typeof(DeviceConfigurationView));

        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// True between a handled Loaded and the next Unloaded; WPF can raise Loaded more than
        /// once, and this flag stops the handlers from being attached twice.
        /// </summary>
        private bool loaded;

        /// <summary>
        /// Shared by every instance; the factory receives GetColumnSettings as the callback that
        /// builds the column defaults.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<DeviceConfigurationView>(GetColumnSettings);

        public DeviceConfigurationView()
        {
            InitializeComponent();

            serverInformationService = ServiceResolver.Resolve<IServerInformationService>();
        }

        private static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register(nameof(Property.Address), DefaultColumnWidths.DeviceAddress, true);
            settings.Register(nameof(Property.Model), DefaultColumnWidths.DeviceModel, true);
            settings.Register(nameof(Property.MacAddress), DefaultColumnWidths.DeviceMacAddress, true);
            settings.Register(nameof(Property.Name), DefaultColumnWidths.DeviceName, true);
            settings.Register(nameof(Property.ServerName), DefaultColumnWidths.ServerName, true);
            return settings;
        }

        private void HandleNumberOfServersChanged(object? sender, ServersChangedEventArgs e)
        {
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
            // Refreshes the ordering behavior so the list reflects the column that just appeared
            // or disappeared.
            listViewOrderBehavior.UpdateColumns();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (loaded)
            {
                // Handlers are already attached, so a repeated Loaded adds nothing.
                return;
            }

            loaded = true;

            // Handle the case where there is only one server. The column will otherwise be hidden inside a collapsed tab
            serverInformationService.ServerAdded += HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved += HandleNumberOfServersChanged;
            GridViewColumnBehaviors.SetIsVisible(ServerColumn, serverInformationService.HasMoreThanOneServer);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                // An Unloaded without a handled Loaded has nothing to detach.
                return;
            }

            loaded = false;
            serverInformationService.ServerAdded -= HandleNumberOfServersChanged;
            serverInformationService.ServerRemoved -= HandleNumberOfServersChanged;
        }
    }
}
