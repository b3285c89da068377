/*
 * Drives the device selection page of the import wizard. It shows the devices from the shared
 * WizardDataRoot and offers a server combo box, which is hidden when there is at most one server.
 * Devices can be checked one by one, as a group of marked rows, or through a tri-state select-all
 * box. ApplyWizardDataToPageAsync must run first, because it sets wizardData, which most getters
 * dereference. Moving forward awaits RequestPerformImportAsync while ImportingOngoing locks the
 * controls, navigation and cancel. Every change recomputes SelectionStatus and raises a
 * notification for all properties through a re-entrancy guard.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;

namespace Client.Management.ExportImport.Internal.Import.DeviceSelectPage
{
    internal class DeviceSelectPageViewModel : WizardPageViewModelBase<WizardDataRoot>, IDeviceSelectPage, IDeviceSelectPageViewModel
    {


        /// <summary>
        /// The depth counter read by NotifyAllPropertiesChangedWithGuard. It is 1 only while a
        /// notification is in progress, and 0 otherwise.
        /// </summary>
        private int ongoingNotifyAllPropertiesChangedCount = 0;
        private int comboBoxServerSelectedIndex = 0;
        private WizardDataRoot wizardData = null;
        private bool importingOngoing = false;

        /// <summary>
        /// The state behind InfoText and InfoTextVisible, worked out by InfoTextState.
        /// </summary>
        private enum InfoTextEnumType
        {
            Nothing,
            GrayedOutInfo,
            ImportingOngoing
        }


        public event EventHandler OnRequestToPerformImport;

        public event EventHandler UpdateCurrentPositionInGuiTable;
        /// <summary>
        /// When set, OnNavigatingToNextAsync awaits it while the page is locked. When null, moving
        /// next completes at once without an import.
        /// </summary>
        public Func<Task> RequestPerformImportAsync { get; set; } = null;


        public DeviceSelectPageViewModel()
        {
            ToggleSelectionOfMarkedDevicesCommand = new RelayCommand(ToggleSelectionOfMarkedDevices);
            MarkedItems = new ObservableCollection<object>();
        }


        public override string Title => Resources.DeviceImport_DeviceSelectPage_Title;
        public string SelectServerLabel => Resources.DeviceImport_DeviceSelectPage_SelectServerLabel;
        public string ColumnHeaderAddress => Resources.DeviceImport_DeviceSelectPage_ColumnHeader_Address;
        public string ColumnHeaderMacAddress => Resources.DeviceImport_DeviceSelectPage_ColumnHeader_MacAddress;
        public string ColumnHeaderModel => Resources.DeviceImport_DeviceSelectPage_ColumnHeader_Model;
        public string ColumnHeaderProductType => Resources.DeviceImport_DeviceSelectPage_ColumnHeader_ProductType;
        public string ColumnHeaderTags => Resources.DeviceImport_DeviceSelectPage_ColumnHeader_Tags;
        public string SelectDeselectAllLabel => Resources.DeviceImport_DeviceSelectPage_SelectDeselectAll;
        public string AutoSelectLabel => Resources.DeviceImport_DeviceSelectPage_AutoSelectAtComplete;


        /// <summary>
        /// Always shows Finish; the setter ignores any value.
        /// </summary>
        public override WizardNextButtonText NextButtonText
        {
            get { return WizardNextButtonText.Finish; }
            set { }
        }

        public ICommand ToggleSelectionOfMarkedDevicesCommand { get; }

        public ObservableCollection<object> MarkedItems
        {
            get { return Get<ObservableCollection<object>>(); }
            set { Set(value); }
        }

        public Visibility ServerSelectVisible
        {
            get
            {
                // A null list or a single server hides the selector, since there is nothing to
                // choose.
                if ((ComboBoxServerItemsSource?.Count ?? 0) <= 1)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Maps SelectionStatus to the tri-state box: None gives false, Some gives null
        /// (indeterminate) and All gives true. The setter discards values, so the box always shows
        /// the computed status. Reading it needs wizardData to be set.
        /// </summary>
        public bool? IsCheckedSelectAllDevices
        {
            get
            {
                switch (wizardData.SelectionStatus)
                {
                    case SelectionStatus.None:
                        return false;

                    case SelectionStatus.Some:
                        return null;

                    case SelectionStatus.All:
                        return true;

                    default:
                        return false;
                }

            }
            set { }
        }

        public bool AutoSelectDeviceWhenFinished { get; set; } = false;

        public List<WizardDataDevice> DeviceData => wizardData.DataDevices;

        public List<string> ComboBoxServerItemsSource { get; private set; } = null;

        public string InfoText
        {
            get
            {
                switch (InfoTextState)
                {
                    case InfoTextEnumType.GrayedOutInfo:
                        return Resources.DeviceImport_DeviceSelectPage_GrayedOutInfo;

                    case InfoTextEnumType.ImportingOngoing:
                        return Resources.DeviceImport_DeviceSelectPage_WaitForImportInfo;

                    case InfoTextEnumType.Nothing:
                    default:
                        return "";
                }
            }
        }

        public Visibility InfoTextVisible
        {
            get
            {
                if (InfoTextState == InfoTextEnumType.Nothing)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }



        public int ComboBoxServerSelectedIndex
        {
            get { return comboBoxServerSelectedIndex; }
            // The index is stored locally and, once wizardData exists, mirrored into it.
            // SelectionStatus is then recomputed, because it depends on which server's occurrence
            // data is read.
            set
            {
                comboBoxServerSelectedIndex = value;
                if (wizardData != null)
                {
                    wizardData.ServerSelectedIndex = value;
                    UpdateSelectionType();
                }

                wizardData?.NotifySelectServerChanged();
                NotifyAllPropertiesChangedWithGuard();
            }
        }

        public bool ServerSelectIsEnabled => !ImportingOngoing;

        public bool SelectAllDevicesIsEnabled => !ImportingOngoing;
        public bool DeviceSelectIsEnabled => !ImportingOngoing;

        /// <summary>
        /// Needs at least one device that is both enabled and checked. For example, checked devices
        /// that are all disabled keep Next off.
        /// </summary>
        public override bool CanNavigateToNext
        {
            get
            {
                if (ImportingOngoing)
                {
                    return false;
                }

                return wizardData.DataDevices.Any(x => x.DeviceSelectIsEnabled && x.IsChecked);
            }
        }

        public override bool CanNavigateToPrevious => !ImportingOngoing;

        public override bool CanCancelWizard => !ImportingOngoing;

        private bool ImportingOngoing
        {
            get { return importingOngoing; }
            // Acts only on a real change: it enables or disables every device row to match, then
            // notifies once.
            set
            {
                if (importingOngoing != value)
                {
                    importingOngoing = value;
                    wizardData.SetDeviceSelectIsEnabled(!importingOngoing);
                    NotifyAllPropertiesChangedWithGuard();
                }
            }
        }

        /// <summary>
        /// The ongoing import takes priority over the greyed-out hint. The hint appears when any
        /// row is not selectable.
        /// </summary>
        private InfoTextEnumType InfoTextState
        {
            get
            {
                if (ImportingOngoing)
                {
                    return InfoTextEnumType.ImportingOngoing;
                }

                if (wizardData.DataDevices.Any(x => x.RowIsSelectable == false))
                {
                    return InfoTextEnumType.GrayedOutInfo;
                }

                return InfoTextEnumType.Nothing;
            }
        }


        /// <summary>
        /// The finally block unlocks the page even when the import throws. The exception still
        /// reaches the caller, and true is returned only after a normal completion.
        /// </summary>
        public override async Task<bool> OnNavigatingToNextAsync(WizardDataRoot wizardState)
        {
            if (RequestPerformImportAsync != null)
            {
                try
                {
                    ImportingOngoing = true;
                    await RequestPerformImportAsync.Invoke();
                }
                finally
                {
                    ImportingOngoing = false;
                }
            }

            return true;
        }
        /// <summary>
        /// Always writes the current index back. The event is raised, with null arguments, only
        /// when moving forward.
        /// </summary>
        public override void AppendToWizardData(WizardDataRoot wizardState, WizardDirection direction)
        {
            wizardData.ServerSelectedIndex = ComboBoxServerSelectedIndex;
            
            if (direction == WizardDirection.Forward)
            {
                OnRequestToPerformImport?.Invoke(this, null);
            }
        }

        public override Task ApplyWizardDataToPageAsync(WizardDataRoot wizardState, WizardDirection direction)
        {
            wizardData = wizardState;

            ComboBoxServerItemsSource = wizardData.DataServers.Select(x => x.Name + " (" + x.Address + ")").ToList();
            ComboBoxServerSelectedIndex = wizardData.ServerSelectedIndex;
            UpdateSelectionType();

            return Task.CompletedTask;
        }

        /// <summary>
        /// A manual click makes the select-all snapshot invalid. A later click on the select-all
        /// box from All then clears everything instead of restoring an outdated selection.
        /// </summary>
        public void DeviceSelectionClicked()
        {
            wizardData.WasCheckedBeforeSelectAllOrNoneIsValid = false;
            UpdateSelectionType();
            NotifyAllPropertiesChangedWithGuard();
        }

        /// <summary>
        /// Cycles through the states. Example with devices A checked and B unchecked (Some): a
        /// click saves A=true and B=false and unchecks both (None). The next click checks both
        /// (All). The next click restores the saved A checked and B unchecked (Some), since the
        /// snapshot is still valid. Without a valid snapshot, All goes to none checked.
        /// </summary>
        public void SelectAllClicked()
        {
            switch (wizardData.SelectionStatus)
            {
                case SelectionStatus.None:
                    foreach (var dataDevice in wizardData.DataDevices)
                    {
                        dataDevice.IsChecked = true;
                    }

                    break;

                case SelectionStatus.Some:
                    foreach (var dataDevice in wizardData.DataDevices)
                    {
                        dataDevice.WasCheckedBeforeSelectAllOrSelectNone = dataDevice.IsChecked;
                        dataDevice.IsChecked = false;
                    }

                    wizardData.WasCheckedBeforeSelectAllOrNoneIsValid = true;
                    break;

                case SelectionStatus.All:
                    if (wizardData.WasCheckedBeforeSelectAllOrNoneIsValid)
                    {
                        foreach (var dataDevice in wizardData.DataDevices)
                        {
                            dataDevice.IsChecked = dataDevice.WasCheckedBeforeSelectAllOrSelectNone;
                        }
                    }
                    else
                    {
                        foreach (var dataDevice in wizardData.DataDevices)
                        {
                            dataDevice.IsChecked = false;
                        }
                    }

                    break;
            }

            UpdateSelectionType();
            NotifyAllPropertiesChangedWithGuard();
        }

        // With this command the marked device in the guiDataDevices is toggled.
        // Toggled means unchecking all devices if all device are checked.
        // Toggled otherwise means checking all of the devices if they are not checked.
        private void ToggleSelectionOfMarkedDevices()
        {
            // Cast requires every marked item to be a WizardDataDevice. With nothing marked, All
            // returns true, so shouldCheckAll is false and the loop changes nothing.
            var dataDevices= MarkedItems.Cast<WizardDataDevice>().ToList();
            bool shouldCheckAll = !dataDevices.All(guiDataDevice => guiDataDevice.IsChecked);

            foreach (var wizardData in dataDevices)
            {
                wizardData.IsChecked = shouldCheckAll;
            }

            UpdateSelectionType();
            NotifyAllPropertiesChangedWithGuard();
        }

        /// <summary>
        /// Counts only devices that have neither their MAC address nor their address at the
        /// selected server; all other devices are ignored. If any counted device is checked, the
        /// status is Some when a counted device is also unchecked and All otherwise. When none is
        /// checked, it is None. OccurenceAtServer needs an entry for the selected server index.
        /// </summary>
        private void UpdateSelectionType()
        {
            var anyCurrentlyUnchecked = wizardData.DataDevices.Any(x =>
                x.IsChecked &&
                x.OccurenceAtServer[wizardData.ServerSelectedIndex].MacAddressExist == false &&
                x.OccurenceAtServer[wizardData.ServerSelectedIndex].AddressExist == false);

            var anyCurrentlyChecked = wizardData.DataDevices.Any(x =>
                x.IsChecked == false &&
                x.OccurenceAtServer[wizardData.ServerSelectedIndex].MacAddressExist == false &&
                x.OccurenceAtServer[wizardData.ServerSelectedIndex].AddressExist == false);

            if (anyCurrentlyUnchecked)
            {
                wizardData.SelectionStatus = anyCurrentlyChecked ? SelectionStatus.Some : SelectionStatus.All;
            }
            else
            {
                wizardData.SelectionStatus = SelectionStatus.None;
            }
        }

        /// <summary>
        /// The count is raised around the call, so a nested call made during the notification
        /// returns without notifying again.
        /// </summary>
        private void NotifyAllPropertiesChangedWithGuard()
        {
            // Lets NotifyAllPropertiesChanged triggered internally from the getters and setters in wizardPage model temporarily stop in one level of call.
            if (ongoingNotifyAllPropertiesChangedCount == 0)
            {
                ongoingNotifyAllPropertiesChangedCount++;

                NotifyAllPropertiesChanged();

                ongoingNotifyAllPropertiesChangedCount--;
            }
        }
    }
}
