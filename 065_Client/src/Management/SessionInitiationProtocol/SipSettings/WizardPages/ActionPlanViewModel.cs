/*
 * Builds the last wizard page, which lists each device's identification cells and intended action
 * and collects the SIP settings the wizard will apply. ApplyWizardDataToPageAsync stores the
 * shared wizard state. SetupActionListView then picks the columns through
 * UpdateTableColumnManagers and fills the rows through UpdateDeviceActionView, which gets the rows
 * from ActionPlanService. UpdateDeviceActionView runs again whenever the include-only-selected
 * checkbox changes, rebuilding both the displayed rows and deviceParameters. Those parameters
 * decide whether Finish is enabled and go back to the wizard state when moving forward.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.TableGuiTypes;
using Client.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public class ActionPlanViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, IActionPlanViewModel
    {
        public override string Title => Resources.Sip_SettingsWizardPage_Actions_Title;

        /// <summary>
        /// Finish stays disabled until at least one row carries SIP settings; rows shown without
        /// settings don't count.
        /// </summary>
        public override bool CanNavigateToNext => deviceParameters.Count > 0;

        public ViewBase DeviceActionView { get; set; }

        public ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get; set; }

        public string IncludeOnlySelectedDevicesText => Resources.Sip_SettingsWizardPage_Actions_IncludeOnlySelectedDevices;

        /// <summary>
        /// Refilled on each UpdateDeviceActionView; AppendToWizardData hands this same list
        /// instance to the wizard state.
        /// </summary>
        private readonly List<DeviceSipSettings> deviceParameters = new List<DeviceSipSettings>();

        private bool includeOnlySelectedDevicesChecked = true;
        public bool IncludeOnlySelectedDevicesChecked
        {
            get => includeOnlySelectedDevicesChecked;

            set
            {
                includeOnlySelectedDevicesChecked = value;

                // Refreshes the rows at once. It needs DeviceActionViewItemSource, which
                // SetupActionListView creates, so the setter only works after the page has been
                // applied.
                UpdateDeviceActionView();
            }
        }

        /// <summary>
        /// Set in UpdateDeviceActionView: the checkbox shows only when a CSV file is in use.
        /// </summary>
        public System.Windows.Visibility ExcludeDevicesNotSelectedVisibility { get; set; }

        private List<ActionPageRow> actionPageRows;

        private TableColumnManager tableColumnManagerMacAddress;

        private TableColumnManager tableColumnManagerAddress;

        private TableColumnManager tableColumnManagerPort;

        private TableColumnManager tableColumnManagerIntendedAction;

        private SipConfigurationWizardState WizardState { get; set; }

        /// <summary>
        /// A CSV file counts as in use when the wizard state carries a CsvManager; this is also
        /// false before any state is set.
        /// </summary>
        private bool UseCsvFile => WizardState?.CsvManager != null;

        /// <summary>
        /// Lists the columns in display order and skips those the current mode left null, so the
        /// grid only gets active columns.
        /// </summary>
        private List<TableColumnManager> TableColumnManagers => new[] { tableColumnManagerMacAddress, tableColumnManagerAddress , tableColumnManagerPort , tableColumnManagerIntendedAction }
            .Where(x => x != null)
            .ToList();

        public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            WizardState = wizardState;
            SetupActionListView();

            // This is the final page, so its next button reads Finish.
            NextButtonText = WizardNextButtonText.Finish;

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            // Going back clears DeviceParameters so no stale plan is kept; going forward hands
            // over the list built for the rows shown.
            wizardState.DeviceParameters = direction == WizardDirection.Backwards ? null : deviceParameters;
        }

        private void SetupActionListView()
        {
            var gridView = new System.Windows.Controls.GridView
            {
                AllowsColumnReorder = false
            };
            // Must run before the loop, because TableColumnManagers reads the fields this call
            // sets.
            UpdateTableColumnManagers();
            foreach (var columnManager in TableColumnManagers)
            {
                gridView.Columns.Add(columnManager.GridViewColumn);
            }

            DeviceActionView = gridView;

            // A fresh collection for each setup; UpdateDeviceActionView clears and refills it.
            DeviceActionViewItemSource = new ObservableCollection<List<CellViewWithGrayOutOption>>();

            UpdateDeviceActionView();
        }

        private void UpdateDeviceActionView()
        {
            ExcludeDevicesNotSelectedVisibility = UseCsvFile ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // Without a CSV file only checked devices are used, whatever the checkbox says; with a
            // file, unchecking the box includes all rows.
            var onlyCheckedDevices = includeOnlySelectedDevicesChecked || !UseCsvFile;

            actionPageRows = ActionPlanService.GetActionPageRows(WizardState, onlyCheckedDevices);

            // Both lists are cleared together, so the displayed rows and the collected settings
            // always come from the same ActionPlanService result.
            DeviceActionViewItemSource.Clear();
            deviceParameters.Clear();

            foreach (var row in actionPageRows)
            {
                var cellsInRow = new List<CellViewWithGrayOutOption>();

                // Cells are added in the same order and under the same null checks as
                // TableColumnManagers, so each cell lines up with its column; a missing
                // identification value shows as an empty cell.
                if (tableColumnManagerMacAddress != null)
                {
                    row.DeviceIdentificationFields.TryGetValue(DeviceIdentificationType.MacAddress, out var macAddressField);
                    cellsInRow.Add(tableColumnManagerMacAddress.GetCellViewWithGrayOutOption(macAddressField ?? "", makeLightIfEnabled: false));
                }

                if (tableColumnManagerAddress != null)
                {
                    row.DeviceIdentificationFields.TryGetValue(DeviceIdentificationType.Address, out var address);
                    cellsInRow.Add(tableColumnManagerAddress.GetCellViewWithGrayOutOption(address ?? "", makeLightIfEnabled: false));
                }

                if (tableColumnManagerPort != null)
                {
                    row.DeviceIdentificationFields.TryGetValue(DeviceIdentificationType.Port, out var port);
                    cellsInRow.Add(tableColumnManagerPort.GetCellViewWithGrayOutOption(port ?? "", makeLightIfEnabled: false));
                }

                if (tableColumnManagerIntendedAction != null)
                {
                    cellsInRow.Add(tableColumnManagerIntendedAction.GetCellViewWithGrayOutOption(row.Description, makeLightIfEnabled: false));
                }


                DeviceActionViewItemSource.Add(cellsInRow);

                // A row may be shown without settings; only rows that have settings reach the
                // wizard state and count for CanNavigateToNext.
                if (row.DeviceSipSettings != null)
                {
                    deviceParameters.Add(row.DeviceSipSettings);
                }
            }
        }

        // Different columns are used depending on whether or not a CSV file is used when configuring device settings
        private void UpdateTableColumnManagers()
        {
            if (UseCsvFile)
            {
                UpdateTableColumnManagersCsvCase();
            }
            else
            {
                UpdateTableColumnManagersNoCsvCase();
            }

            void UpdateTableColumnManagersCsvCase()
            {
                // Indices are handed out in order as columns are created. A CSV with address and
                // port but no MAC gives address 0, port 1 and intended action 2; a CSV with a MAC
                // column gives MAC 0 and action 1.
                int gridViewColumnIndex = 0;

                // If there is a MAC address column in the CSV file, we only need to display that column ...

                if (WizardState.CsvManager.IsDeviceIdentificationInUse(DeviceIdentificationType.MacAddress))
                {
                    tableColumnManagerMacAddress = new TableColumnManager(gridViewColumnIndex++, Resources.Sip_ActionPlanColumnHeader_MacAddress, defaultWidth: 140);
                    tableColumnManagerAddress = null;
                    tableColumnManagerPort = null;
                }

                // ... otherwise we display columns for address and port if they where specified in within the device identification in the CSV file

                else
                {
                    tableColumnManagerMacAddress = null;
                    tableColumnManagerAddress = new TableColumnManager(gridViewColumnIndex++, Resources.Sip_ActionPlanColumnHeader_IpOrHostAddress, defaultWidth: 140);

                    if (WizardState.CsvManager.IsDeviceIdentificationInUse(DeviceIdentificationType.Port))
                    {
                        tableColumnManagerPort = new TableColumnManager(gridViewColumnIndex++, Resources.Sip_ActionPlanColumnHeader_Port, defaultWidth: 60);
                    }
                    else
                    {
                        tableColumnManagerPort = null;
                    }
                }

                // The intended action column always comes last and takes the remaining index
                // without incrementing it.
                tableColumnManagerIntendedAction = new TableColumnManager(gridViewColumnIndex, Resources.DeviceCredentialsAdjustProvide_ColumnHeaderIntendedAction, defaultWidth: 250);
            }

            void UpdateTableColumnManagersNoCsvCase()
            {
                // The indices here are fixed: MAC 0, address 1, intended action 2.
                int gridViewColumnIndex = 0;

                // When no CSV file is used, only the MAC address generated from discovery and the IP or host is to be displayed

                tableColumnManagerMacAddress = new TableColumnManager(gridViewColumnIndex++, Resources.DeviceCredentialsAdjustProvide_ColumnHeaderMacAddress, defaultWidth: 140);

                tableColumnManagerAddress = new TableColumnManager(gridViewColumnIndex++, Resources.Sip_ActionPlanColumnHeader_IpOrHostAddress, defaultWidth: 140);

                tableColumnManagerPort = null;

                tableColumnManagerIntendedAction = new TableColumnManager(gridViewColumnIndex, Resources.DeviceCredentialsAdjustProvide_ColumnHeaderIntendedAction, defaultWidth: 250);
            }
        }
    }
}
