/*
 * Code-behind for a WPF device list whose grid columns the user can show or hide. A static
 * settings object is built once from fourteen registered column keys, each with a default width
 * and visibility. When the grid first loads, a context menu gets one checkable item per column the
 * user may toggle, and every item runs one shared command that flips the column's visibility and
 * then asks the order behaviour to update its columns. When the data context changes, the control
 * moves its PropertyChanged subscription to the new view model and copies that view model's Filter
 * onto the device collection's default view. Column moves to index 0 are undone so the icon column
 * stays first.
 */
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;

// ReSharper disable once CheckNamespace
namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    public partial class DeviceListControl
    {
        /// <summary>
        /// Static, so every instance of the control shares one settings object. GetColumnSettings
        /// is passed to the factory as a method, not called here.
        /// </summary>
        private static IDialogSettings settings = DialogSettingsFactory.Acquire<DeviceListControl>(GetColumnSettings);
        private readonly ICommand toggleColumnCommand;

        public DeviceListControl()
        {
            // Set before InitializeComponent, so the command already exists when the Loaded
            // handler builds the menu items that refer to it.
            this.toggleColumnCommand = new RelayCommand(ToggleColumnIsVisible);
            // Overwritten by every new control, so it refers to the most recently constructed
            // instance.
            Instance = this;
            this.InitializeComponent();
            // DeviceListGridView is only assigned by InitializeComponent, so this subscription has
            // to follow that call.
            this.DeviceListGridView.Columns.CollectionChanged += DeviceListGridView_CollectionChanged;
            // The old value is passed too, so the handler is detached from the previous view model
            // rather than left attached to it.
            this.DataContextChanged += (sender, e) => ApplyFilter(e.OldValue, e.NewValue);
        }

        public static IDialogSettings Settings => settings;

        public static object Instance { get; private set; }

        private static DialogSettings GetColumnSettings()
        {
            // NOTE: If the header text is translated then we need to capture the header text instead of the header key
            var defaultSettings = new DialogSettings();

            defaultSettings.Register("CameraNames", DefaultColumnWidths.CameraName, DefaultColumnIsVisible.CameraManagementCameraNames);
            defaultSettings.Register("MacAddress", DefaultColumnWidths.DeviceMacAddress, DefaultColumnIsVisible.CameraManagementMacAddress);
            defaultSettings.Register("Status", DefaultColumnWidths.DeviceStatus, DefaultColumnIsVisible.CameraManagementStatus);
            defaultSettings.Register("Address", DefaultColumnWidths.DeviceAddress, DefaultColumnIsVisible.CameraManagementAddress);
            defaultSettings.Register("HostName", DefaultColumnWidths.DeviceHostName, DefaultColumnIsVisible.CameraManagementHostName);
            defaultSettings.Register("Manufacturer", DefaultColumnWidths.DeviceManufacturer, DefaultColumnIsVisible.CameraManagementManufacturer);
            defaultSettings.Register("Model", DefaultColumnWidths.DeviceModel, DefaultColumnIsVisible.CameraManagementModel);
            defaultSettings.Register("Firmware", DefaultColumnWidths.DeviceFirmware, DefaultColumnIsVisible.CameraManagementFirmware);
            defaultSettings.Register("Dhcp", DefaultColumnWidths.DeviceDhcp, DefaultColumnIsVisible.CameraManagementDhcp);
            defaultSettings.Register("HttpsStatus", DefaultColumnWidths.DeviceHttpsStatus, DefaultColumnIsVisible.CameraManagementHttpsStatus);
            defaultSettings.Register("Dot1XStatus", DefaultColumnWidths.DeviceDot1XStatus, DefaultColumnIsVisible.CameraManagementDot1XStatus);
            defaultSettings.Register("ServerName", DefaultColumnWidths.ServerName, DefaultColumnIsVisible.CameraManagementServerName);
            defaultSettings.Register("Tags", DefaultColumnWidths.DeviceTags, DefaultColumnIsVisible.CameraManagementTags);
            defaultSettings.Register("UpnpFriendlyName", DefaultColumnWidths.DeviceUpnpFriendlyName, DefaultColumnIsVisible.CameraManagementUpnpFriendlyName);

            return defaultSettings;
        }

        private void DeviceListGridView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-attached to the visual tree. A
            // non-empty menu means the items were already built, so building them again would add
            // duplicates.
            if (this.ColumnContextMenu.Items.Count > 0)
            {
                return;
            }

            foreach (GridViewColumn column in this.DeviceListGridView.Columns)
            {
                if (column == this.iconColumn)
                {
                    // The header of the icon column cannot be removed.
                    continue;
                }

                // Columns hidden this way get no menu item and are forced invisible, so the user
                // cannot bring them back.
                if (!ListViewBehaviors.GetIsColumnVisible(column))
                {
                    GridViewColumnBehaviors.SetIsVisible(column, false);
                    continue;
                }

                // This only sets the initial check state. From then on, IsCheckable flips the
                // check mark on each click alongside the command.
                var isVisible = GridViewColumnBehaviors.GetIsVisible(column);

                //// The header text is extracted from the column
                var menuItem = new MenuItem
                                   {
                                       Header = column.Header,
                                       IsCheckable = true,
                                       IsChecked = isVisible,
                                       Command = this.toggleColumnCommand,
                                       CommandParameter = column
                                   };

                this.ColumnContextMenu.Items.Add(menuItem);
            }
        }

        private void ToggleColumnIsVisible(object parameter)
        {
            // The parameter is the column set as CommandParameter in the Loaded handler; any other
            // type throws InvalidCastException.
            var gridViewColumn = (GridViewColumn) parameter;

            if (GridViewColumnBehaviors.GetIsVisible(gridViewColumn))
            {
                GridViewColumnBehaviors.SetIsVisible(gridViewColumn, false);
                // Hiding also clears the column's stored index, while showing it again sets no
                // index.
                GridViewColumnBehaviors.SetIndex(gridViewColumn, null);
            }
            else
            {
                GridViewColumnBehaviors.SetIsVisible(gridViewColumn, true);
            }

            // Runs after both branches, so the order behaviour sees the new visibility whichever
            // way the column was toggled.
            this.listViewOrderBehavior.UpdateColumns();
        }

        /// <summary>
        /// Filters the shown devices with the view model's filter (all devices, devices with warnings or a tag's
        /// devices), again each time the filter changes.
        /// </summary>
        private void ApplyFilter(object oldViewModel, object newViewModel)
        {
            if (oldViewModel is DeviceListControlViewModel oldList)
            {
                oldList.PropertyChanged -= OnViewModelPropertyChanged;
            }

            if (newViewModel is DeviceListControlViewModel newList)
            {
                newList.PropertyChanged += OnViewModelPropertyChanged;
                // GetDefaultView returns the same view for the same collection instance, so every
                // binding to Devices that uses the default view shows this filter.
                System.Windows.Data.CollectionViewSource.GetDefaultView(newList.Devices).Filter = newList.Filter;
            }
        }

        private void OnViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes are ignored. Reassigning Filter makes the view apply the new
            // predicate.
            if (e.PropertyName == nameof(DeviceListControlViewModel.Filter) && sender is DeviceListControlViewModel list)
            {
                System.Windows.Data.CollectionViewSource.GetDefaultView(list.Devices).Filter = list.Filter;
            }
        }

        private void DeviceListGridView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // If the Icon column is moved then we need to move it back
            if (e.Action == NotifyCollectionChangedAction.Move && e.NewStartingIndex == 0)
            {
                // Deferred so the collection is not modified while it is still raising this event.
                Dispatcher.BeginInvoke(
                    (Action) delegate
                        {
                            // Moving item 0 to index 1 swaps the intruding column with the icon
                            // column, which shifts back to 0. The resulting move has
                            // NewStartingIndex 1, so this handler does not fire again.
                            this.DeviceListGridView.Columns.Move(0, 1);
                        });
            }
        }
    }
}
