/*
 * Second wizard page, which shows one row per device with its MAC address, its address and the
 * action the wizard will take. On receiving wizard data it switches the Next button to Finish,
 * keeps the NewAccountData dictionary, creates three TableColumnManagers with fixed widths, and
 * fills a new row collection from the dictionary. The page writes nothing back, so it leaves the
 * wizard state unchanged.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.SessionInitiationProtocol.SipAddAccount;
using Client.Management.SessionInitiationProtocol.TableGuiTypes;
using Client.Properties;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipAddAccount.WizardPages
{
    public class ActionPlanViewModel : WizardPageViewModelBase<SipAddAccountWizardState>
    {
        public override string Title => Resources.Sip_AddAccounts_ActionPlan_Title;

        public ViewBase DeviceActionView { get; set; }

        public ObservableCollection<List<CellViewWithGrayOutOption>> DeviceActionViewItemSource { get;  set; }

        /// <summary>
        /// This is the same dictionary instance as the wizard state's, not a copy, and this page
        /// only reads it.
        /// </summary>
        private IDictionary<DeviceViewModel, IList<SipAddAccountParameters>> newAccountData;
        private TableColumnManager tableColumnManagerMacAddress;
        private TableColumnManager tableColumnManagerAddress;
        private TableColumnManager tableColumnManagerIntendedAction;

        /// <summary>
        /// Each call rebuilds the columns and rows from scratch, so the table reflects whatever
        /// dictionary the state holds at that moment.
        /// </summary>
        public override Task ApplyWizardDataToPageAsync(SipAddAccountWizardState wizardState, WizardDirection direction)
        {
            this.NextButtonText = WizardNextButtonText.Finish;
            this.newAccountData = wizardState.NewAccountData;

            this.SetupActionListView();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Left empty because this page only displays data.
        /// </summary>
        public override void AppendToWizardData(SipAddAccountWizardState wizardState, WizardDirection direction) { }

        #region Setup

        private void SetupActionListView()
        {
            var actionView = new GridView
            {
                AllowsColumnReorder = false
            };

            // The managers must exist before their GridViewColumns can be added; the column order
            // here, MAC, address then action, must match the cell order in each row.
            this.UpdateTableColumnManagers();
            actionView.Columns.Add(this.tableColumnManagerMacAddress.GridViewColumn);
            actionView.Columns.Add(this.tableColumnManagerAddress.GridViewColumn);
            actionView.Columns.Add(this.tableColumnManagerIntendedAction.GridViewColumn);

            this.DeviceActionView = actionView;
            // Each setup replaces the collection with a new one, so the Clear in
            // UpdateDeviceActionView empties nothing on this path.
            this.DeviceActionViewItemSource = new ObservableCollection<List<CellViewWithGrayOutOption>>();

            this.UpdateDeviceActionView();
        }

        private void UpdateTableColumnManagers()
        {
            // Post-increment gives the columns indexes 0, 1 and 2; the last one skips the
            // increment because no further column follows.
            int columnNumber = 0;

            this.tableColumnManagerMacAddress = new TableColumnManager(
                columnNumber++,
                Resources.Sip_ColumnHeader_MacAddress,
                140,
                enableLight: false);

            this.tableColumnManagerAddress = new TableColumnManager(
                columnNumber++,
                Resources.Sip_ColumnHeader_Address,
                140,
                enableLight: false);

            this.tableColumnManagerIntendedAction = new TableColumnManager(
                columnNumber,
                Resources.Sip_ColumnHeader_IntendedAction,
                250,
                enableLight: false);
        }

        private void UpdateDeviceActionView()
        {
            this.DeviceActionViewItemSource.Clear();

            // Rows follow the dictionary's key enumeration order.
            foreach (var device in this.newAccountData.Keys)
            {
                int actionCount = this.newAccountData[device].Count;

                string action;
                // For example, 0 accounts shows the no-action text, 1 account shows that entry's
                // UserId, and 3 accounts formats the count 3 into the add-X-accounts text.
                switch (actionCount)
                {
                    case 0:
                        action = Resources.Sip_AddAccounts_ActionPlan_NoAction;
                        break;

                    case 1:
                        action = string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.Sip_AddAccounts_ActionPlan_AddAccountWithUserIdX,
                            this.newAccountData[device][0].UserId);
                        break;

                    default:

                        action = string.Format(
                            CultureInfo.CurrentCulture,
                            Resources.Sip_AddAccounts_ActionPlan_AddXAccounts,
                            actionCount);

                        break;
                }

                // Each cell is created by the manager of its own column, and every cell passes
                // false as its gray-out option.
                var row = new List<CellViewWithGrayOutOption>()
                {
                    this.tableColumnManagerMacAddress.GetCellViewWithGrayOutOption(device.MacAddress, false),
                    this.tableColumnManagerAddress.GetCellViewWithGrayOutOption(device.Address.ToString(), false),
                    this.tableColumnManagerIntendedAction.GetCellViewWithGrayOutOption(action, false)
                };

                this.DeviceActionViewItemSource.Add(row);
            }
        }

        #endregion
    }
}
