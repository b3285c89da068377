/*
 * View model of the last page of the adjust-credentials wizard. It lists the devices read from the
 * CSV with the action intended for each, plus the role and PTZ options for new users. On entry it
 * passes the wizard state to the service and skips itself unless a file source is used with set
 * password, add user or remove user. Otherwise it loads the action list and builds matching grid
 * columns. Every change of the role or of the exclude checkbox rebuilds the rows. On Finish the
 * service turns the list into the devices to operate on, and going back clears them.
 */
#nullable enable

using Telvonex.Core.Logging;
using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DevicePassword;
using Client.Management.DevicePassword.Internal;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.DeviceActionList
{
    internal class DeviceActionListViewModel : WizardPageViewModelBase<WizardState>, IDeviceActionListViewModel
    {
        private readonly IDeviceActionListService deviceActionListService;
        /// <summary>
        /// Taken from the wizard state on entry; it supplies the title and decides whether the role
        /// settings and the password column are shown.
        /// </summary>
        private IActionTypeSpecific? actionTypeSpecific;
        private bool excludeDevicesNotSelectedChecked;
        /// <summary>
        /// The PTZ choice last made under a non-administrator role, restored when the user switches
        /// away from Administrator.
        /// </summary>
        private bool savedIsControllingPtz;
        /// <summary>
        /// One manager per grid column, in display order; the same managers are used again to build
        /// each row.
        /// </summary>
        private List<TableColumnManager>? tableColumnManagers;

        public DeviceActionListViewModel(IDeviceActionListService deviceActionListService)
        {
            this.deviceActionListService = deviceActionListService;
            // The roles offered, in display order. SelectedRole starts unset, so rows are built
            // with no role chosen until one is picked.
            Roles = new ObservableCollection<RoleViewModel>
            {
                new RoleViewModel(UserRole.Administrator),
                new RoleViewModel(UserRole.Operator),
                new RoleViewModel(UserRole.Viewer),
            };
        }

        // IDeviceActionListViewModel

        public override string Title => actionTypeSpecific?.Title ?? "";

        public string RoleVisibilityText => Resources.DeviceCredentialsAdjust_Role;

        public string EnablePtzControlText => Resources.DeviceCredentialsAdjust_EnablePtzControl;

        public string ExcludeDevicesNotSelectedText => Resources.DeviceCredentialsAdjustProvide_ExcludeDevicesNotSelected;

        public bool ExcludeDevicesNotSelectedChecked
        {
            get =>
                excludeDevicesNotSelectedChecked;
            set
            {
                excludeDevicesNotSelectedChecked = value;
                UpdateDeviceActionView();
            }
        }

        public ViewBase? DeviceActionView { get; set; } = null;

        public ObservableCollection<List<CellViewWithGrayOutOption>>? DeviceActionViewItemSource { get; set; } = null;

        public bool IsControllingPtzEnabled
        {
            get => Get<bool>(nameof(IsControllingPtzEnabled));
            set => Set<bool>(value, nameof(IsControllingPtzEnabled));
        }

        public bool IsControllingPtz
        {
            get =>
                Get<bool>(nameof(IsControllingPtz));

            set
            {
                Set<bool>(value, nameof(IsControllingPtz));

                // Only non-administrator values are remembered, so the forced true under
                // Administrator never overwrites the user's own choice.
                if (SelectedRole?.Role != UserRole.Administrator)
                {
                    savedIsControllingPtz = value;
                }
            }
        }

        public ObservableCollection<RoleViewModel> Roles { get; }

        public RoleViewModel SelectedRole
        {
            get => Get<RoleViewModel>(nameof(SelectedRole));
            set
            {
                // The role is stored before the PTZ assignments below, so the IsControllingPtz
                // setter already sees Administrator and does not save the forced value. For
                // example, as Operator the user clears PTZ and false is saved; choosing
                // Administrator shows PTZ checked and disabled; choosing Viewer then restores
                // false.
                Set<RoleViewModel>(value, nameof(SelectedRole));
                if (value?.Role == UserRole.Administrator)
                {
                    IsControllingPtz = true;
                    IsControllingPtzEnabled = false;
                }
                else
                {
                    IsControllingPtz = savedIsControllingPtz;
                    IsControllingPtzEnabled = true;
                }
                UpdateDeviceActionView();
            }
        }

        public Visibility RoleVisibility =>
            (actionTypeSpecific?.ShowRoleSettings ?? false)
                ? Visibility.Visible : Visibility.Collapsed;

        // WizardPageViewModelBase

        public override WizardNextButtonText NextButtonText { get => WizardNextButtonText.Finish; set { } }

        // IWizardPage

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            // The state is handed to the service before the skip check, so the service always sees
            // the current state.
            deviceActionListService.WizardState = wizardState;

            var actionTypeAllowed =
                wizardState.ActionType == Adjust.Private.Wizard.ActionType.SetPassword ||
                wizardState.ActionType == Adjust.Private.Wizard.ActionType.AddUser ||
                wizardState.ActionType == Adjust.Private.Wizard.ActionType.RemoveUser;
            var specificActionTypeAllowed =
                wizardState.MethodType == Shared.Wizard.MethodType.File && actionTypeAllowed;

            IsSkipped = !specificActionTypeAllowed;

            if (IsSkipped)
            {
                return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
            }

            actionTypeSpecific = wizardState.ActionTypeSpecific;

            // The list is reloaded on every entry, including when coming back from a later page.
            deviceActionListService.UpdateActionList(ExcludeDevicesNotSelectedChecked);

            SetupActionListView();

            return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Moving forward without a loaded list, or moving back, clears DevicesToOperateOn, so
            // no earlier device set is carried forward.
            if (direction == WizardDirection.Forward && deviceActionListService.DeviceActDataList is not null)
            {
                deviceActionListService.UpdateDevicesToOperateOn(ExcludeDevicesNotSelectedChecked, SelectedRole, IsControllingPtz);
            }
            else
            {
                wizardState.DevicesToOperateOn = null;
            }
        }

        // Private

        private void SetupActionListView()
        {
            // Reordering is disabled because each column's position must match the index its
            // manager was created with.
            var view = new GridView { AllowsColumnReorder = false };

            // Each manager gets the current count as its index, so indices equal column positions.
            // For example, no server, an address source with a port and no password column gives
            // Address 0, Port 1, User 2, Intended action 3.
            tableColumnManagers = [];

            if (deviceActionListService.UseSpecifiedServer)
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                    Resources.DeviceCredentialsAdjustProvide_ColumnHeaderServerName, 140, o => (o as DeviceActionData)?.ServerName, true));
            }

            if (deviceActionListService.UseMacAddress)
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                    Resources.DeviceCredentialsAdjustProvide_ColumnHeaderMacAddress, 140, o => (o as DeviceActionData)?.MacAddress, true));
            }
            else
            {
                // Without a MAC address column the device is found by its address, optionally with
                // a port.
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                    Resources.DeviceCredentialsAdjustProvide_ColumnHeaderAddress, 140, o => (o as DeviceActionData)?.Address, true));

                if (deviceActionListService.PortChosenFromCsvExists)
                {
                    // The port from the CSV is shown if present, otherwise the port of the cached
                    // device, otherwise an empty cell.
                    tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                        Resources.DeviceCredentialsAdjustProvide_ColumnHeaderPort, 60,
                            o => (o as DeviceActionData)?.Port?.ToString(CultureInfo.InvariantCulture) ??
                                 (o as DeviceActionData)?.DeviceDataFromCache?.Port.ToString(CultureInfo.InvariantCulture) ?? "", true));
                }
            }
            tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                Resources.DeviceCredentialsAdjustProvide_ColumnHeaderUser, 80, o => (o as DeviceActionData)?.User, true));
            if (actionTypeSpecific?.ShowPasswordColumn ?? false)
            {
                tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                    Resources.DeviceCredentialsAdjustProvide_ColumnHeaderPassword, 80, o => (o as DeviceActionData)?.Password, true));
            }
            // This is always the last column. Its selector yields text only when given a string,
            // unlike the other selectors, which cast to DeviceActionData.
            tableColumnManagers.Add(new TableColumnManager(tableColumnManagers.Count,
                Resources.DeviceCredentialsAdjustProvide_ColumnHeaderIntendedAction, 250, o => o as string, false));

            foreach (var tableColumnManager in tableColumnManagers)
            {
                view.Columns.Add(tableColumnManager.GridViewColumn);
            }

            DeviceActionView = view;

            // Creating the collection here is what lets UpdateDeviceActionView run; before setup
            // it returns at once.
            DeviceActionViewItemSource = [];

            UpdateDeviceActionView();
        }

        private void UpdateDeviceActionView()
        {
            // This guard also covers the checkbox and role setters firing before the page has been
            // applied.
            if (DeviceActionViewItemSource is null || deviceActionListService?.DeviceActDataList is null)
            {
                return;
            }

            // Cached device data is read first, when it is missing or invalid, so each row is
            // built from current cache values.
            deviceActionListService.ExtractDataFromCacheIfNotDoneOrIfInvalid();

            // A different row count empties the collection and all rows are added again; with the
            // same count each row is replaced in place. For example, 5 rows shown and 3 now gives
            // a clear and 3 adds, while 5 and 5 gives five replacements.
            if (DeviceActionViewItemSource.Count != deviceActionListService.DeviceActDataList.Count)
            {
                DeviceActionViewItemSource.Clear();
            }

            for (var i = 0; i < deviceActionListService.DeviceActDataList.Count; i++)
            {
                deviceActionListService.GetActionIsPossibleAndIntendedAndText(deviceActionListService.DeviceActDataList[i], ExcludeDevicesNotSelectedChecked, SelectedRole is not null, out var actionIsPossibleAndIntended, out var text);

                // Each row gets the device data and its intended-action text. Because the column
                // selectors cast, the data columns read the first item and the action column reads
                // the second.
                var cellTextSourceObjects = (object[])[deviceActionListService.DeviceActDataList[i].DeviceActionData, text];
                // Rows whose action is not possible or not intended are grayed out in every cell.
                var row = tableColumnManagers?.Select(x => x.GetCellViewWithGrayOutOption(cellTextSourceObjects, !actionIsPossibleAndIntended)).ToList();

                if (i < DeviceActionViewItemSource.Count)
                {
                    DeviceActionViewItemSource[i] = row;
                }
                else
                {
                    DeviceActionViewItemSource.Add(row);
                }
            }
        }
    }
}
