/*
 * Turns a parsed CSV table into per-device data for the credential wizard, using a column mapping
 * chosen in combo boxes, and builds a grid preview of that table. A subclass supplies the mapping
 * by implementing InitColumnComboBoxManager and calling InitBase. Through two abstract checks, it
 * also decides whether the page is skipped or needs rebuilding when UpdateWizardState receives a
 * new state. SetupCsvViewAndCsvListViewItemSource must run after a mapping exists and before
 * UpdateCsvListViewItemSource fills rows, which grays out an excluded header line and unmapped
 * columns. Combo box changes are re-raised as ComboBoxSelectionChange.
 */
#pragma warning disable SA1649 // File name should match first type name
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows.Controls;
using Client.Common.CsvParser;

namespace Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect
{
    internal abstract class CsvColumnSelectServiceBase
    {
        /// <summary>
        /// One manager per CSV column; SetupCsvViewAndCsvListViewItemSource creates them and
        /// UpdateCsvListViewItemSource indexes them by column.
        /// </summary>
        private List<TableColumnManager> tableColumnManagers;
        public event EventHandler ComboBoxSelectionChange;

        public IColumnComboBoxManagerBase ColumnComboBoxManager { get; private set; }
        public WizardStateBase WizardState { get; private set; }
        /// <summary>
        /// Read from the current wizard state, so it changes whenever UpdateWizardState stores a
        /// new state.
        /// </summary>
        public CsvData CsvData => WizardState.CsvData;
        public ObservableCollection<List<CellViewWithGrayOutOption>> CsvListViewItemSource { get; private set; }
        public ViewBase CsvView { get; private set; }

        public void UpdateWizardState(WizardStateBase newWizardState, out bool wizardPageShouldBeSkipped, out bool userInterfaceDataChanged)
        {
            this.WizardState = newWizardState;

            wizardPageShouldBeSkipped = this.WizardPageShouldBeSkipped();
            // Checked only when the page is not skipped, and the mapping is rebuilt only when the
            // page stays and its data changed.
            userInterfaceDataChanged = !wizardPageShouldBeSkipped && this.UserInterfaceDataChanged();

            if (!wizardPageShouldBeSkipped && userInterfaceDataChanged)
            {
                this.InitColumnComboBoxManager();
            }
        }

        public List<CsvDataForDevice> GetCsvDataForDevices(bool excludeFirstLineChecked)
        {
            // Returns null rather than an empty list when there is no data or no mapping yet.
            if (this.CsvData == null ||
                this.ColumnComboBoxManager == null)
            {
                return null;
            }

            var csvDataForDevices = new List<CsvDataForDevice>(this.CsvData.RowCount);
            // Starting at row 1 drops a header line; every remaining row yields one entry, with
            // each unmapped field left null.
            for (var row = excludeFirstLineChecked ? 1 : 0; row < this.CsvData.RowCount; row++)
            {
                var server = this.ColumnComboBoxManager.ColumnIndexServerName != null
                                 ? this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexServerName.Value]
                                 : null;

                var mac = this.ColumnComboBoxManager.ColumnIndexMacAddress != null
                                 ? ParseMacIntoCapitalLetters(this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexMacAddress.Value])
                                 : null;

                string address;
                int? port;
                if (this.ColumnComboBoxManager.ColumnIndexAddress != null)
                {
                    GetAddressAndPortFromString(
                        this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexAddress.Value],
                        out address,
                        out port);
                }
                else
                {
                    address = null;
                    port = null;
                }

                if (this.ColumnComboBoxManager.ColumnIndexPort != null)
                {
                    // We prefer the port in the Port column over the port in the Address column,
                    // mainly because it is the user-specified column
                    var portInPortColumn = ParsePort(this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexPort.Value]);
                    if (portInPortColumn != null)
                    {
                        port = portInPortColumn;
                    }
                }

                var user = this.ColumnComboBoxManager.ColumnIndexUser != null
                                   ? this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexUser.Value]
                                   : null;

                var password = this.ColumnComboBoxManager.ColumnIndexPassword != null
                                   ? this.CsvData[row, this.ColumnComboBoxManager.ColumnIndexPassword.Value]
                                   : null;

                csvDataForDevices.Add(
                    new CsvDataForDevice()
                    {
                        ServerName = server,
                        MacAddress = mac,
                        Address = address,
                        Port = port,
                        User = user,
                        Password = password
                    });
            }

            return csvDataForDevices;
        }

        public void SetupCsvViewAndCsvListViewItemSource()
        {
            // Needs CsvData and ColumnComboBoxManager already set, since each column is bound to
            // the manager's entry for that index.
            this.tableColumnManagers = new List<TableColumnManager>(this.CsvData.ColumnCount);

            var gridView = new GridView
                {
                    AllowsColumnReorder = false
                };

            for (var i = 0; i < this.CsvData.ColumnCount; i++)
            {
                var tableColumnManager = new TableColumnManager(
                    i,
                    this.ColumnComboBoxManager[i],
                    140,
                    null,
                    true);
                gridView.Columns.Add(tableColumnManager.GridViewColumn);
                this.tableColumnManagers.Add(tableColumnManager);
            }

            this.CsvView = gridView;

            // Starts empty; UpdateCsvListViewItemSource fills it.
            this.CsvListViewItemSource = new ObservableCollection<List<CellViewWithGrayOutOption>>();
        }

        public void UpdateCsvListViewItemSource(bool excludeFirstLineChecked)
        {
            if (this.CsvListViewItemSource == null)
            {
                return;
            }

            // When the row count changed, the rows are rebuilt from scratch; otherwise each row is
            // replaced in place by index.
            if (this.CsvListViewItemSource.Count != this.CsvData.RowCount)
            {
                this.CsvListViewItemSource.Clear();
            }

            for (var i = 0; i < this.CsvData.RowCount; i++)
            {
                var cellViewRow = new List<CellViewWithGrayOutOption>(this.CsvData.ColumnCount);
                for (var j = 0; j < this.CsvData.ColumnCount; j++)
                {
                    // The first row is grayed when it is excluded as a header, and every cell of a
                    // column with no selection is grayed.
                    var grayOut =  (i == 0 && excludeFirstLineChecked) || !this.ColumnComboBoxManager.IsColumnSelected(j);
                    cellViewRow.Add(this.tableColumnManagers[j].GetCellViewWithGrayOutOption(
                        this.CsvData[i, j],
                        grayOut));
                }

                if (i < this.CsvListViewItemSource.Count)
                {
                    this.CsvListViewItemSource[i] = cellViewRow;
                }
                else
                {
                    this.CsvListViewItemSource.Add(cellViewRow);
                }
            }
        }

        protected abstract void InitColumnComboBoxManager();
        protected void InitBase(IColumnComboBoxManagerBase columnComboBoxManager)
        {
            // Detaching from the old manager stops its events being forwarded, and keeps a second
            // initialisation from subscribing twice.
            if (this.ColumnComboBoxManager != null)
            {
                this.ColumnComboBoxManager.SelectionChange -= this.OnSelectionChange;
            }

            this.ColumnComboBoxManager = columnComboBoxManager;
            this.ColumnComboBoxManager.SelectionChange += this.OnSelectionChange;
        }

        protected abstract bool WizardPageShouldBeSkipped();
        protected abstract bool UserInterfaceDataChanged();

        /// <summary>
        /// Splits on ':' and takes a port only when there are exactly two parts and the second one
        /// parses. "cam1:80" gives "cam1" and 80, while "cam1:99999", "cam1:" or a string with
        /// several colons keep the whole string as the address with no port.
        /// </summary>
        private static void GetAddressAndPortFromString(string s, out string address, out int? port)
        {
            address = null;
            port = null;

            if (s == null)
            {
                return;
            }

            var addressParts = s.Split(':');
            if (addressParts.Length == 0)
            {
                return;
            }

            if (addressParts.Length == 2)
            {
                port = ParsePort(addressParts[1]);
            }

            address = port == null ? s : addressParts[0];
        }

        private static string ParseMacIntoCapitalLetters(string mac)
        {
            // Accepts 17 characters with one repeated separator at every third position and
            // removes it, so "aa-bb-cc-dd-ee-ff" becomes "AABBCCDDEEFF". A 12-character value is
            // only uppercased, and any other value is returned unchanged.
            if (mac.Length == 17 &&
                mac[2] == mac[5] &&
                mac[2] == mac[8] &&
                mac[2] == mac[11] &&
                mac[2] == mac[14])
            {
                return mac.Substring(0, 2).ToUpper(CultureInfo.InvariantCulture) +
                                mac.Substring(3, 2).ToUpper(CultureInfo.InvariantCulture) +
                                mac.Substring(6, 2).ToUpper(CultureInfo.InvariantCulture) +
                                mac.Substring(9, 2).ToUpper(CultureInfo.InvariantCulture) +
                                mac.Substring(12, 2).ToUpper(CultureInfo.InvariantCulture) +
                                mac.Substring(15, 2).ToUpper(CultureInfo.InvariantCulture);
            }

            if (mac.Length == 12)
            {
                return mac.ToUpper(CultureInfo.InvariantCulture);
            }

            return mac;
        }

        private void OnSelectionChange(object o, EventArgs e)
        {
            // Re-raised with this service as sender and null arguments.
            this.ComboBoxSelectionChange?.Invoke(this, null);
        }

        private static int? ParsePort(string s)
        {
            // Whitespace is trimmed first, so " 554 " parses; values outside 0 to 65535 give null.
            var parsed = int.TryParse(s.Trim(), out int port);
            if (parsed && WithinTcpPortRange(port))
            {
                return port;
            }

            return null;
        }

        private static bool WithinTcpPortRange(int port)
        {
            return port >= IPEndPoint.MinPort && port <= IPEndPoint.MaxPort;
        }
    }
}
