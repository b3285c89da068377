/*
 * Confirmation page of the SIP account removal wizard. It lists the selected devices from the
 * wizard state in a three-column table of MAC address, address and intended action, and allows
 * Finish only after the removal checkbox is ticked. Entering the page copies the devices, labels
 * the next button Finish, and rebuilds the grid columns and rows. Leaving the page writes nothing
 * back to the state.
 */
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.TableGuiTypes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipRemoveAccount.WizardPages
{
    public class RemoveAccountViewModel : WizardPageViewModelBase<SipRemoveAccountWizardState>
    {
        /// <summary>
        /// Set from the wizard state each time the page is entered. The table rows are built from
        /// it, so it must be set before UpdateDeviceActionView runs.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel> selectedDevices;
        
        private TableColumnManager tableColumnManagerMacAddress;
        private TableColumnManager tableColumnManagerAddress;
        private TableColumnManager tableColumnManagerIntendedAction;

        /// <summary>
        /// Starts unchecked, so CanNavigateToNext is false until the user confirms.
        /// </summary>
        private bool checkBoxRemoveChecked = false;
        public override string Title => Properties.Resources.Sip_RemoveAccounts_WizardPage_Title;

        public string CheckBoxRemoveLabel => Properties.Resources.Sip_RemoveAccounts_WizardPage_CheckBoxRemoveLabel;
        
        public string SelectedDevicesHeader => Properties.Resources.Sip_RemoveAccounts_WizardPage_SelectedDevicesHeader;
        public ViewBase DeviceActionView { get; set; }
        public ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get; set; }
        public override bool CanNavigateToNext => CheckBoxRemoveChecked;

        public bool CheckBoxRemoveChecked
        {
            get => checkBoxRemoveChecked;
            set 
            { 
                checkBoxRemoveChecked = value;
                // Raising change for every property also refreshes CanNavigateToNext, which is
                // derived from this value.
                NotifyAllPropertiesChanged();
            }
        }
        public override Task ApplyWizardDataToPageAsync(SipRemoveAccountWizardState wizardState, WizardDirection direction)
        {
            NextButtonText = WizardNextButtonText.Finish;
            
            selectedDevices = wizardState.SelectedDevices;

            SetupActionListView();

            return Task.CompletedTask;
        }
        /// <summary>
        /// The page only reads the state; the confirmation is not stored in it.
        /// </summary>
        public override void AppendToWizardData(SipRemoveAccountWizardState wizardState, WizardDirection direction)
        {            
        }

        private void SetupActionListView()
        {
            // A new GridView and item collection are created on every entry, replacing the
            // previous view and rows.
            var gridView = new GridView() { AllowsColumnReorder = false };
            UpdateTableColumnManagers();
          
            gridView.Columns.Add(tableColumnManagerMacAddress.GridViewColumn);
            gridView.Columns.Add(tableColumnManagerAddress.GridViewColumn);
            gridView.Columns.Add(tableColumnManagerIntendedAction.GridViewColumn);

            DeviceActionView = gridView;
            DeviceActionViewItemSource = new ObservableCollection<List<CellViewWithGrayOutOption>>();
            UpdateDeviceActionView();
        }
        private void UpdateTableColumnManagers()
        {
            int columnIndex = 0;
            // Column indices run 0, 1, 2, and the last constructor takes columnIndex without
            // incrementing because no column follows. Widths are 140, 140 and 250.
            tableColumnManagerMacAddress = new TableColumnManager(columnIndex++, Properties.Resources.Sip_ColumnHeader_MacAddress, 140, false);
            tableColumnManagerAddress = new TableColumnManager(columnIndex++, Properties.Resources.Sip_ColumnHeader_Address, 140, false);
            tableColumnManagerIntendedAction = new TableColumnManager(columnIndex, Properties.Resources.Sip_ColumnHeader_IntendedAction, 250, false);
        }

        private void UpdateDeviceActionView()
        {
            DeviceActionViewItemSource.Clear();

            // One row per selected device, with cells in the same order as the grid columns. Every
            // row shows the same remove-all-accounts text, and none is grayed out.
            foreach (var device in selectedDevices)
            {
                var list = new List<CellViewWithGrayOutOption>()
                {
                    tableColumnManagerMacAddress.GetCellViewWithGrayOutOption(device.MacAddress,false),
                    tableColumnManagerAddress.GetCellViewWithGrayOutOption(device.Address.ToString(),false),
                    tableColumnManagerIntendedAction.GetCellViewWithGrayOutOption(Properties.Resources.Sip_RemoveAccounts_WizardPage_RemoveAllAccounts,false)
                };
                DeviceActionViewItemSource.Add(list);
            }
        }       
    }
}
