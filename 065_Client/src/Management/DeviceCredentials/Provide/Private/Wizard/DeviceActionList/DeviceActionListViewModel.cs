/*
 * View model for the last wizard page, which lists each device row with its values and intended
 * action and finishes the wizard. On entry it hands the shared WizardState to the service and
 * skips itself unless the method is File. Otherwise it rebuilds the action list and then the grid.
 * Columns follow the service's flags. Each row becomes a list of cells produced by the column
 * managers from the row's action data and action text, greyed out when no action is intended. Both
 * checkboxes re-render the rows. On forward navigation the accepted rows go into the state.
 */
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.DeviceActionList;
using Client.Properties;
using Telvonex.UI.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Telvonex.Core.Threading;
using System.Globalization;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.DeviceActionList
{
    internal class DeviceActionListViewModel :
        WizardPageViewModelBase<WizardState>, IDeviceActionListViewModel
    {
        private readonly IDeviceActionListService deviceActionListService;
        /// <summary>
        /// Backing fields let the setters store the value and then re-render the table.
        /// </summary>
        private bool excludeDevicesNotSelectedCheckedValueBehind = false;
        private bool skipUpdateIfCredentialsCannotBeVerifiedCheckedValueBehind = false;
        /// <summary>
        /// Built in SetupActionListView before the item source is created, so
        /// UpdateDeviceActionView only uses it once it exists.
        /// </summary>
        private List<TableColumnManager> tableColumnManagers;

        public DeviceActionListViewModel(IDeviceActionListService deviceActionListService)
        {
            this.deviceActionListService = deviceActionListService;
        }

        public override string Title => Resources.DeviceCredentialsProvide_ProvidePassword;
        public string SkipUpdateIfCredentialsCannotBeVerifiedText => Resources.DeviceCredentialsProvide_SkipUpdateIfCredentialsCannotBeVerified;
        public string ExcludeDevicesNotSelectedText => Resources.DeviceCredentialsAdjustProvide_ExcludeDevicesNotSelected;

        public bool ExcludeDevicesNotSelectedChecked
        {
            get => excludeDevicesNotSelectedCheckedValueBehind;
            set
            {
                excludeDevicesNotSelectedCheckedValueBehind = value;
                // Re-evaluates every row, so rows that the option excludes or includes change
                // their grey state and text.
                UpdateDeviceActionView();
            }
        }

        public bool SkipUpdateIfCredentialsCannotBeVerifiedChecked
        {
            get => skipUpdateIfCredentialsCannotBeVerifiedCheckedValueBehind;
            set
            {
                skipUpdateIfCredentialsCannotBeVerifiedCheckedValueBehind = value;
                // Only the intended-action text depends on this option, but all rows are rebuilt.
                UpdateDeviceActionView();
            }
        }

        public ViewBase DeviceActionView { get; set; }
        /// <summary>
        /// Each inner list holds one cell per column, in the order of tableColumnManagers.
        /// </summary>
        public ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get; set; }

        public override WizardNextButtonText NextButtonText { get => WizardNextButtonText.Finish; set { } }
            // Finish, shouldn't be possible to set

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // The service gets the state first; UpdateDevicesToOperateOn later writes its result
            // into this same object.
            deviceActionListService.WizardState = wizardState;
            bool isFile = wizardState.MethodType == MethodType.File;
            // Manual mode skips this page, which matches the column-selection page's skip rule.
            IsSkipped = !isFile;
            if (IsSkipped)
            {
                return TaskBuilder.FromIsCompleted();
            }

            // The action list is rebuilt on every entry, and the grid is then recreated around it.
            deviceActionListService.UpdateActionList(ExcludeDevicesNotSelectedChecked);

            SetupActionListView();

            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Going back, or having no rows, clears DevicesToOperateOn, so a stale list does not
            // survive a backward step.
            if (direction == WizardDirection.Forward && deviceActionListService.DeviceActDataList!=null)
            {
                deviceActionListService.UpdateDevicesToOperateOn(ExcludeDevicesNotSelectedChecked, SkipUpdateIfCredentialsCannotBeVerifiedChecked);
            }
            else
            {
                wizardState.DevicesToOperateOn = null;
            }
        }

        private void SetupActionListView()
        {
            GridView gridView = new GridView()
            {
                AllowsColumnReorder = false // Prevent users from changing column order.
            };
            tableColumnManagers = new List<TableColumnManager>();
            // Example: MAC addresses without a specified server give MAC Address, User, Password,
            // Intended action. Addresses with a CSV port column give Address, Port, User,
            // Password, Intended action.
            if(deviceActionListService.UseSpecifiedServer)
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "Server name", 140, o => (o as DeviceActionData)?.ServerName));
            }
            if(deviceActionListService.UseMacAddress)
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "MAC Address", 140, o => (o as DeviceActionData)?.MacAddress));
            }
            else
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "Address", 140, o => (o as DeviceActionData)?.Address));

                if (deviceActionListService.PortChosenFromCsvExists)
                {
                    // Shows the CSV port if there is one, otherwise the cached device's port,
                    // otherwise empty text. Example: a null CSV port with cached port 8080 shows
                    // "8080".
                    tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "Port", 60, o => (o as DeviceActionData)?.Port?.ToString(CultureInfo.InvariantCulture) ?? (o as DeviceActionData)?.DeviceDataFromCache?.Port.ToString(CultureInfo.InvariantCulture) ?? ""));
                }

            }
            tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "User", 80, o => (o as DeviceActionData)?.User));
            tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "Password", 80, o => (o as DeviceActionData)?.Password));
            // This selector yields a value only for the string entry of a row's cell sources; the
            // other selectors yield one only for DeviceActionData.
            tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count, "Intended action", 250, o => o as string, false));

            foreach (var tableColumnManager in tableColumnManagers)
            {
                gridView.Columns.Add(tableColumnManager.GridViewColumn);
            }

            // The whole view is replaced; the new empty item source is filled by the following
            // update.
            DeviceActionView = gridView;
            DeviceActionViewItemSource = new ObservableCollection<List<CellViewWithGrayOutOption>>();
            UpdateDeviceActionView();
        }

        private void UpdateDeviceActionView()
        {
            // Nothing is rendered before setup or when the service has no rows.
            if(DeviceActionViewItemSource==null || deviceActionListService?.DeviceActDataList==null)
            {
                return;
            }

            deviceActionListService.ExtractDataFromCacheIfNotDoneOrIfInvalid();

            // An equal count replaces rows in place; a different count clears the collection so
            // the loop re-adds them. Example: 5 shown and 5 now replaces indices 0 to 4. With 5
            // shown and 3 now, the collection is cleared and 3 rows are added.
            if(DeviceActionViewItemSource.Count != deviceActionListService.DeviceActDataList.Count)
            {
                DeviceActionViewItemSource.Clear();
            }

            for (int i = 0; i < deviceActionListService.DeviceActDataList.Count; i++)
            {
                deviceActionListService.GetActionIsPossibleAndIntendedAndText(deviceActionListService.DeviceActDataList[i], ExcludeDevicesNotSelectedChecked, SkipUpdateIfCredentialsCannotBeVerifiedChecked, out bool actionIsPossibleAndIntended, out string intendedActionText);
                // Rows with no possible or intended action stay listed but are greyed out.
                bool isGrayedOut = !actionIsPossibleAndIntended;
                var cellTextSourceObjects = new object[]
                {
                    deviceActionListService.DeviceActDataList[i].DeviceActionData,
                    intendedActionText,
                };
                var deviceActionView = tableColumnManagers
                    .Select(
                        x => x.GetCellViewWithGrayOutOption(cellTextSourceObjects, isGrayedOut)
                ).ToList();

                if (i < DeviceActionViewItemSource.Count)
                {
                    DeviceActionViewItemSource[i] = deviceActionView;
                }
                else
                {
                    DeviceActionViewItemSource.Add(deviceActionView);
                }
            }
        }
    }
}
