/*
 * Wizard page that lets the user decide how each column of an imported CSV file is read. Arriving
 * on the page, it takes the CSV from the wizard state. It then builds a GridView with one column
 * per CSV column, and a ColumnComboBoxManager that holds the per-column choice, pre-selected from
 * device-report headers when they are found. Checking or unchecking the first-line option and each
 * selection change redraw the grid, with excluded cells greyed. Moving forward parses every
 * included row into address/port search parameters, tags and root passwords. AppendToWizardData
 * then copies these three results into the wizard state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Client.Common.CsvParser;
using Client.Common.UI.Wizard;
using Client.Configuration.DeviceReportParser;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.CsvColumnSelect
{
    public class CsvColumnSelectViewModel : WizardPageViewModelBase<WizardState>, ICsvColumnSelectViewModel,
        IWizardPageOnChangeFunctions
    {
        private CsvData csvData;
        private ColumnComboBoxManager columnComboBoxManager;
        private HttpDeviceListSearchParametersDto httpDeviceListSearchParametersDto;
        private DataForAddressAndPort<List<string>> tagsFromFile;
        private DataForAddressAndPort<string> rootPasswordsFromFile;
        /// <summary>
        /// Blocks grid redraws while a new file is being loaded, until SetupCsvListView has built
        /// the column manager that matches it.
        /// </summary>
        private bool enableUpdateCsvListView = false;
        private bool excludeFirstLineChecked = false;

        public override string Title => Properties.Resources.CsvColumSelectTitle;

        public string Instructions { get; private set; }

        /// <summary>
        /// Used by the WindowsWrapManager/GridView.
        /// </summary>
        public System.Windows.Controls.ViewBase CsvView { get; set; }

        /// <summary>
        /// Items to display in <see cref="CsvView"/>.
        /// 
        /// The first list is for the row entry, the second list is for the cell entry.
        /// 
        /// Used by the WindowsWrapManager/GridView.
        /// </summary>
        public ObservableCollection<List<CsvSelectCellView>> CsvListViewItemSource { get; set; }

        public bool ExcludeFirstLineChecked {
            get
            {
                return excludeFirstLineChecked;
            }
            set
            {
                excludeFirstLineChecked = value;
                // The setter redraws the grid so that the first row's grey state follows the
                // checkbox at once.
                UpdateCsvListView();
            } 
        }
        public bool ExcludeFirstLineEnabled { get; set; }
        public string ExcludeFirstLineText => Properties.Resources.CsvColumSelectExcludeFirstLine;


        /// <summary>
        /// Next is possible only once some column is chosen as the address; before the manager
        /// exists, the null makes this false.
        /// </summary>
        public override bool CanNavigateToNext => this.columnComboBoxManager?.ColumnIndexAddress != null;

        public int InstructionTextBlockMaxWidth { get; set; }

        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            if (IsSkipped)
            {
                return base.OnNavigatingToNextAsync(wizardState);
            }

            // The port range typed on the IP file tab is the fallback used for rows that give no
            // port; a missing GUI state passes an empty range.
            ExtractCsvData(wizardState.AddDevicesFromIPAddressesGuiState?.HttpPortRangeAtIpFileTab ?? "");
            return Task.FromResult(true);
        }

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            var oldCsvData = csvData;
            csvData = wizardState.AddDevicesFromIPAddressesGuiState?.CsvData;
            
            // The page is skipped unless devices are discovered from an HTTP device list and a CSV
            // was loaded.
            IsSkipped = wizardState.DiscoveryMethod != DiscoveryMethod.HttpDeviceList || csvData == null;
            // The grid is rebuilt only when a different CSV object arrives, so coming back to the
            // page with the same file keeps the user's column choices.
            if (!IsSkipped && oldCsvData != csvData)
            {
                // Redraws stay off here: the ExcludeFirstLineChecked setter below would otherwise
                // redraw against the previous file's column manager while csvData already points
                // to the new file.
                enableUpdateCsvListView = false;
                // With one row, excluding it would leave nothing, so the option starts unchecked
                // and disabled; from two rows on it starts checked and enabled.
                ExcludeFirstLineChecked = (csvData?.RowCount ?? 0) > 1;
                ExcludeFirstLineEnabled = (csvData?.RowCount ?? 0) > 1;
                SetupCsvListView();
            }
            return TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            wizardState.HttpDeviceListSearchParameters = httpDeviceListSearchParametersDto;
            wizardState.TagsFromFile = tagsFromFile;
            wizardState.RootPasswordsFromFile = rootPasswordsFromFile;
            // Sending passwords over HTTP Basic is allowed only when the wizard is moving forward,
            // not when going back.
            wizardState.AllowPasswordOverHttpBasic = direction == WizardDirection.Forward;
        }

        public void OnSizeChanged(System.Windows.SizeChangedEventArgs e, bool isCurrentWizardPage)
        {
            // The instruction text is kept 50 pixels narrower than the page but never below 200:
            // width 600 gives 550, width 180 gives 200.
            InstructionTextBlockMaxWidth = Math.Max(((int) e.NewSize.Width) - 50, 200);
            if (isCurrentWizardPage)
            {
                NotifyAllPropertiesChanged();
            }
        }

        private void SetupCsvListView()
        {
            // When the header matches a device report, the address and tags columns are
            // pre-selected and a different instruction text is shown.
            DeviceReportColumnIndices deviceReportIndices = DeviceReportColumnIndices.GetFromCsv(csvData);
            Instructions = deviceReportIndices == null ? 
                    Properties.Resources.CsvColumSelectInstruction :
                    Properties.Resources.CsvColumSelectInstructionDeviceReport;
            columnComboBoxManager = new ColumnComboBoxManager(
                csvData.ColumnCount, deviceReportIndices?.ColumnIndexAddress, deviceReportIndices?.ColumnIndexTags);

            var gridView = new System.Windows.Controls.GridView
            {
                AllowsColumnReorder = false // Otherwise we need to write code that translates the combobox indices to the column index.
            };

            for (int i = 0; i < csvData.ColumnCount; i++)
            {
                var dataTemplate = new System.Windows.DataTemplate();
                var textBlock = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
                dataTemplate.VisualTree = textBlock;

                // Each row item is a List of cells, so "[i].Text" binds the cell at index i of
                // that row; this index must match column i of the CSV.
                var textBinding = new System.Windows.Data.Binding("[" + i + "].Text");
                var colorBinding = new System.Windows.Data.Binding("[" + i + "].ColorBrush");
                textBlock.SetBinding(System.Windows.Controls.TextBlock.TextProperty, textBinding);
                textBlock.SetBinding(System.Windows.Controls.TextBlock.ForegroundProperty, colorBinding);

                var column = new System.Windows.Controls.GridViewColumn
                {
                    Header = columnComboBoxManager[i],
                    // This width will allow the address field to not wrap (assuming reasonable resolution of the screen).
                    Width = 140,
                    CellTemplate = dataTemplate
                };
                gridView.Columns.Add(column);
            }
            this.CsvView = gridView;

            // A fresh collection is created for each new file, so the next update fills it row by
            // row from empty.
            CsvListViewItemSource = new ObservableCollection<List<CsvSelectCellView>>();

            enableUpdateCsvListView = true;
            UpdateCsvListView();

            // The handler is attached to this file's new manager only after the first redraw, and
            // every later column choice triggers a full redraw.
            columnComboBoxManager.SelectionChange += (sender, e) =>
            {
                UpdateCsvListView();
            };
        }

        /// <summary>
        /// Redraws every CSV row into CsvListViewItemSource, greying cells that lie in an excluded
        /// first row or in an unselected column.
        /// </summary>
        private void UpdateCsvListView()
        {
            if (!enableUpdateCsvListView)
            {
                return;
            }

            // Note: If csvListViewItemSource contains too many items, UI may hang.
            if (CsvListViewItemSource == null || csvData == null)
            {
                return;
            }

            // When the row count already matches, rows are replaced in place by index; otherwise
            // the collection is cleared and refilled with Add.
            if (CsvListViewItemSource.Count != csvData.RowCount)
            {
                CsvListViewItemSource.Clear();
            }

            bool[] columnSelected = columnComboBoxManager.SelectedColumns;

            for (int rowIndex = 0; rowIndex < csvData.RowCount; rowIndex++)
            {
                List<CsvSelectCellView> row = new List<CsvSelectCellView>(csvData.ColumnCount);
                for (int columnIndex = 0; columnIndex < csvData.ColumnCount; columnIndex++)
                {
                    // The && is evaluated before the ||, so a cell is greyed when it is in row 0
                    // while the first line is excluded, or when its column is not selected.
                    bool cellInExcludedRowOrColumn = rowIndex == 0 && ExcludeFirstLineChecked || !columnSelected[columnIndex];
                    row.Add(new CsvSelectCellView(csvData[rowIndex, columnIndex], cellInExcludedRowOrColumn));
                }

                if (rowIndex < CsvListViewItemSource.Count)
                {
                    CsvListViewItemSource[rowIndex] = row;
                }
                else
                {
                    CsvListViewItemSource.Add(row);
                }
            }
        }

        /// <summary>
        /// Builds the search list from scratch on each call, and resets the tags and root-password
        /// maps before filling them.
        /// </summary>
        private void ExtractCsvData(string httpPortRangeAtIpFileTab)
        {
            var items = new List<HttpDeviceSearchParametersDto>();
            tagsFromFile = new DataForAddressAndPort<List<string>>();
            rootPasswordsFromFile = new DataForAddressAndPort<string>();

            for (int rowIndexCsv = ExcludeFirstLineChecked ? 1 : 0; rowIndexCsv < csvData.RowCount; rowIndexCsv++)
            {
                ExtractRowDataFromCsvAndPortList(csvData, httpPortRangeAtIpFileTab, rowIndexCsv, columnComboBoxManager, 
                    out string address, out List<int> ports, out string userName, out string password, out List<string> tags);
                // A row whose address is set but whose ports list is empty (for example
                // "host:abc") adds nothing, because the loop below has no port to run over.
                if (address != null)
                {
                    foreach (int port in ports)
                    {
                        items.Add(new HttpDeviceSearchParametersDto(address, port, userName, password));
                        if (tags != null && tags.Count > 0)
                        {
                            tagsFromFile[address, port] = tags;
                        }
                        // A password is recorded as a root password when the row has no user name
                        // or the user name is exactly "root".
                        if (password != null && (userName == null || userName == "root"))
                        {
                            rootPasswordsFromFile[address, port] = password;
                        }
                    }
                }
            }
            // Built once from this pass's rows, so a pass where no row has an address searches none.
            httpDeviceListSearchParametersDto = new HttpDeviceListSearchParametersDto(items);
        }

        /// <summary>
        /// Reads one row. Rows that fail a check return early with null outputs; the single
        /// exception is a bad port after a valid host, which keeps the address and an empty port
        /// list. Ports are gathered from the address cell, then the port column, then the fallback
        /// range.
        /// </summary>
        static void ExtractRowDataFromCsvAndPortList(CsvData csvData, string portRangeAtIpFileTab, int rowIndexCsv,
            ICsvChosenColumnInterpretation columnInterpretation, out string address, out List<int> ports, 
            out string userNameOrNull, out string passwordOrNull, out List<string> tags)
        {
            address = null;
            ports = new List<int>();
            userNameOrNull = null;
            passwordOrNull = null;
            tags = null;

            if (columnInterpretation.ColumnIndexAddress == null)
            {
                return;
            }
            
            var addressColumnCell = csvData[rowIndexCsv, (int) columnInterpretation.ColumnIndexAddress];
            string[] splitAddress = addressColumnCell.Split(':');
            if (splitAddress.Length < 1 || splitAddress.Length > 2)
            {
                return;
            }

            // Only host names of type Basic, Dns or IPv4 are accepted; a cell that is IPv6 or
            // unknown leaves the address null.
            var addressHostType = Uri.CheckHostName(splitAddress[0]);
            if (addressHostType != UriHostNameType.Basic && // Example: is used with localhost in development mode.
                addressHostType != UriHostNameType.Dns &&
                addressHostType != UriHostNameType.IPv4)
            {
                return;
            }
            address = splitAddress[0];

            if (splitAddress.Length == 2)
            {
                int? tempPort = ParsePort(splitAddress[1]);
                if (tempPort == null)
                {
                    return;
                }
                ports.Add(tempPort.Value);
            }

            if (columnInterpretation.ColumnIndexPort != null)
            {
                ports.AddRange(ParsePortRange(csvData[rowIndexCsv, columnInterpretation.ColumnIndexPort.Value]));
            }

            // The tab's port range applies only when neither the address cell nor the port column
            // gave a usable port.
            if (ports.Count == 0)
            {
                ports.AddRange(ParsePortRange(portRangeAtIpFileTab));
            }

            // A port named both in the address cell and in the port column is searched only once.
            ports = ports.Distinct((a, b) => a == b).ToList();
            
            if (columnInterpretation.ColumnIndexUser != null)
            {
                userNameOrNull = csvData[rowIndexCsv, (int) columnInterpretation.ColumnIndexUser];
                if (string.IsNullOrEmpty(userNameOrNull))
                {
                    userNameOrNull = null;
                }
            }
            if (columnInterpretation.ColumnIndexPassword != null)
            {
                passwordOrNull = csvData[rowIndexCsv, (int) columnInterpretation.ColumnIndexPassword];
                if (string.IsNullOrEmpty(passwordOrNull))
                {
                    passwordOrNull = null;
                }
            }

            tags = new List<string>();
            foreach (int index in columnInterpretation.ColumnIndicesTags)
            {
                // Tags are split on a comma followed by a space only: "a, b,c" gives "a" and
                // "b,c".
                string[] splitCsvTags = csvData[rowIndexCsv, index].Split(new string[]{ ", " }, StringSplitOptions.None);
                tags.AddRange(splitCsvTags);
            }
            // Tags from all tag columns are trimmed, emptied entries dropped and duplicates
            // removed; a row with no tag columns ends with an empty list, not null.
            tags = tags.Select(x => x.Trim()).Where(x => x.Length > 0).Distinct().ToList();
        }

        // Example of accepted string format: 8000,8001-8002,8003
        private static IEnumerable<int> ParsePortRange(string s)
        {
            var indices = new List<int>();
            if (!string.IsNullOrEmpty(s))
            {
                string[] spanOrIndexEntries = s.Split(',');
                foreach (var entry in spanOrIndexEntries)
                {
                    var startAndEnd = entry.Split('-');
                    if (startAndEnd.Length == 1)
                    {
                        int? tempIndex = ParsePort(startAndEnd[0]);
                        if (tempIndex != null)
                        {
                            indices.Add((int)tempIndex);
                        }
                    }
                    else if (startAndEnd.Length == 2)
                    {
                        int? low = ParsePort(startAndEnd[0]);
                        int? high = ParsePort(startAndEnd[1]);
                        if (low != null && high != null)
                        {
                            for (int i = (int)low; i <= (int)high; i++)
                            {
                                indices.Add(i);
                            }
                        }
                    }
                }
            }
            return indices;
        }

        private static int? ParsePort(string s)
        {
            // Surrounding whitespace is ignored; any value outside 0 to 65535 counts as unparsable
            // and yields null.
            bool parsed = int.TryParse(s.Trim(), out int addressAsInt);
            return !parsed || !WithinTcpPortRange(addressAsInt) ? 
                (int?) null : addressAsInt;
        }

        private static bool WithinTcpPortRange(int port)
        {
            return port >= 0 && port <= 0xFFFF;
        }
    }
}
