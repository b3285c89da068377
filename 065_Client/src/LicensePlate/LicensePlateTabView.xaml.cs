/*
 * Code-behind for the license plate result list. It registers the four grid columns with default
 * widths as dialog settings. On load it builds a column context menu with one checkable item for
 * each column that is visible at the list level. Clicking an item flips that column's visibility
 * and then asks the order behavior to refresh the columns.
 */
using Client.Common.Telemetering;
using Client.Common.UI.UIHelpers.ListViewOrder;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.UI.Controls;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.LicensePlate
{
    /// <summary>
    /// Interaction logic for LicensePlateTabView.xaml
    /// </summary>
    public partial class LicensePlateTabView : UserControl
    {
        /// <summary>
        /// Shared by every menu item; the clicked column arrives as the command parameter.
        /// </summary>
        private readonly ICommand toggleColumnCommand;

        public LicensePlateTabView()
        {
            toggleColumnCommand = new RelayCommand(ToggleColumnIsVisible);
            InitializeComponent();
        }

        /// <summary>
        /// Registers each column key with its default width; Source is the only column registered
        /// with false as its third argument.
        /// </summary>
        private static DialogSettings GetColumnSettings()
        {
            var dialogSettings = new DialogSettings();
            dialogSettings.Register("LicensePlate", DefaultColumnWidths.LicensePlate, true);
            dialogSettings.Register("Country", DefaultColumnWidths.Country, true);
            dialogSettings.Register("TimeStamp", DefaultColumnWidths.TimeStamp, true);
            dialogSettings.Register("Source", DefaultColumnWidths.Source, false);

            return dialogSettings;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once in WPF, for example when the control is shown again.
            // An existing menu means it was already built, so returning here avoids duplicate
            // items.
            if (ColumnContextMenu.Items.Count > 0)
            {
                return;
            }

            foreach (var gridViewColumn in GridView.Columns)
            {
                // Columns hidden at the list view level are forced invisible and get no menu item,
                // so the user cannot switch them on.
                if (!ListViewBehaviors.GetIsColumnVisible(gridViewColumn))
                {
                    GridViewColumnBehaviors.SetIsVisible(gridViewColumn, false);
                    continue;
                }

                // The item's check mark starts from the column's current visibility.
                var isVisible = GridViewColumnBehaviors.GetIsVisible(gridViewColumn);
                var menuItem = new MenuItem
                {
                    Header = gridViewColumn.Header,
                    IsCheckable = true,
                    IsChecked = isVisible,
                    Command = toggleColumnCommand,
                    CommandParameter = gridViewColumn
                };

                // Copies the column's telemetry name onto its menu item.
                UserInteractionTelemetry.SetTelemetryName(menuItem,
                    UserInteractionTelemetry.GetTelemetryName(gridViewColumn));

                ColumnContextMenu.Items.Add(menuItem);
            }
        }

        private void ToggleColumnIsVisible(object parameter)
        {
            var columnToToggle = (GridViewColumn) parameter;
            // Hiding a column also sets its index to null; showing a column only turns visibility
            // back on.
            if (GridViewColumnBehaviors.GetIsVisible(columnToToggle))
            {
                GridViewColumnBehaviors.SetIsVisible(columnToToggle, false);
                GridViewColumnBehaviors.SetIndex(columnToToggle, null);
            }
            else
            {
                GridViewColumnBehaviors.SetIsVisible(columnToToggle, true);
            }

            // Runs after either branch so the list picks up the changed visibility and index.
            listViewOrderBehavior.UpdateColumns();
        }

        /// <summary>
        /// A static initializer, so the settings are acquired once per type, with GetColumnSettings
        /// supplying the defaults.
        /// </summary>
        public static IDialogSettings Settings { get; } =
            DialogSettingsFactory.Acquire<LicensePlateTabView>(GetColumnSettings);
    }
}
