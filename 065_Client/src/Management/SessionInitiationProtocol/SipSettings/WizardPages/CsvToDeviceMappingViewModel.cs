/*
 * Lets the user map CSV columns to device identification fields and choose how columns are
 * referred to, using a CsvDeviceMappingViewManager that holds the table view and the mapping
 * state. ApplyWizardDataToPageAsync skips the page when no CSV file was loaded. Otherwise it
 * builds a new manager seeded from the CsvManager's stored mapping, so earlier choices come back
 * when the page is revisited. The properties pass user choices on to that manager.
 * AppendToWizardData copies its mapping, first-line flag, reference type and labels back into the
 * CsvManager for later pages.
 */
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Management.SessionInitiationProtocol.CsvGuiTypes;
using Client.Management.SessionInitiationProtocol.TableGuiTypes;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages
{
    public class CsvToDeviceMappingViewModel : WizardPageViewModelBase<SipConfigurationWizardState>, ICsvToDeviceMappingViewModel
    {
        public override string Title => Resources.Sip_SettingsWizardPage_CsvToDeviceMapping_Title;

        private CsvDeviceMappingViewManager csvDeviceMappingViewManager;

        private int columnReferenceTypeSelectedIndex;

        public int ColumnReferenceTypeSelectedIndex
        {
            get => columnReferenceTypeSelectedIndex;
            set
            {
                columnReferenceTypeSelectedIndex = value;
                // Maps the combo index to a reference type: 0 is the first row, whose header names
                // mean the first line is skipped from mapping; 1 is letters and 2 is numbers, and
                // both keep the first line mapped. Any other value only changes the stored index.
                // This needs the manager, which exists only when the page isn't skipped.
                switch (value)
                {
                    case 0:
                        csvDeviceMappingViewManager.ColumnReferenceTypeSelected = CsvColumnReferenceType.CsvFirstLine;
                        SkipMappingFirstLineChecked = true;
                        break;
                    case 1:
                        csvDeviceMappingViewManager.ColumnReferenceTypeSelected = CsvColumnReferenceType.Letters;
                        SkipMappingFirstLineChecked = false;
                        break;
                    case 2:
                        csvDeviceMappingViewManager.ColumnReferenceTypeSelected = CsvColumnReferenceType.Numbers;
                        SkipMappingFirstLineChecked = false;
                        break;
                }

                // Refreshes every binding, because the reference type can change both the column
                // headers and the checkbox.
                NotifyAllPropertiesChanged();
            }
        }

        public int InstructionTextBlockMaxWidth { get; set; }

        public string Instructions => Resources.Sip_SettingsWizardPage_CsvToDeviceMapping_Instructions;

        public string SkipMappingFirstLineText => Resources.Sip_SkipMapFirstRowInCsv;

        public string ColumnReferenceSelectionHeader => Resources.Sip_Csv_SpecifyHowToReferToColumns;

        public string ColumnReferenceSelectionComboboxFirstRow => Resources.Sip_Csv_UseFirstRowOfTheCsvFile;

        public string ColumnReferenceSelectionComboboxLetters => Resources.Sip_Csv_UseLettersAsInPopularSpreadsheetSoftware;

        public string ColumnReferenceSelectionComboboxNumbers => Resources.Sip_Csv_UseColumnNumbers;

        private bool skipMappingFirstLineChecked = true;

        public bool SkipMappingFirstLineChecked
        {
            get => skipMappingFirstLineChecked;
            set
            {
                skipMappingFirstLineChecked = value;

                // The manager holds the flag used for mapping; the field only backs the binding.
                csvDeviceMappingViewManager.SkipMappingFirstLine = skipMappingFirstLineChecked;
            }
        }

        public ViewBase CsvView => csvDeviceMappingViewManager.CsvView;

        public ObservableCollection<List<CellItemSourceTextGrayOut>> UiTableCellItemSources => csvDeviceMappingViewManager.UiTableCellItemSources;

        /// <summary>
        /// Next needs a column mapped to MAC address or to address; a port column alone is not
        /// enough.
        /// </summary>
        public override bool CanNavigateToNext => csvDeviceMappingViewManager.ColumnIndicesForDeviceMapping.ContainsKey(DeviceIdentificationType.MacAddress) ||
                                                  csvDeviceMappingViewManager.ColumnIndicesForDeviceMapping.ContainsKey(DeviceIdentificationType.Address);

        public void OnSizeChanged(SizeChangedEventArgs e)
        {
            // Leaves a 50-unit margin with a floor of 200: a width of 600 gives 550, and a width
            // of 180 gives 200.
            InstructionTextBlockMaxWidth = Math.Max((int)e.NewSize.Width - 50, 200);

            NotifyAllPropertiesChanged();
        }
        public override Task ApplyWizardDataToPageAsync(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            IsSkipped = wizardState.CsvManager == null;
            if (!IsSkipped)
            {
                // Recreated on every entry to the page, so the view reflects the current
                // CsvManager's data and stored choices.
                csvDeviceMappingViewManager = new CsvDeviceMappingViewManager(wizardState.CsvManager.CsvData)
                {
                    ColumnIndicesForDeviceMapping = wizardState.CsvManager.ColumnIndicesForDeviceMapping,
                    SkipMappingFirstLine = wizardState.CsvManager.SkipMappingFirstLineInCsvFile,
                    ColumnReferenceTypeSelected = wizardState.CsvManager.CsvColumnReferenceType
                };
            }

            return Task.CompletedTask;
        }

        public override void AppendToWizardData(SipConfigurationWizardState wizardState, WizardDirection direction)
        {
            // Nothing is saved when no CSV file is used, because in that case the manager was
            // never created.
            if (wizardState.CsvManager != null)
            {
                wizardState.CsvManager.ColumnIndicesForDeviceMapping = csvDeviceMappingViewManager.ColumnIndicesForDeviceMapping;
                wizardState.CsvManager.SkipMappingFirstLineInCsvFile = csvDeviceMappingViewManager.SkipMappingFirstLine;
                wizardState.CsvManager.CsvColumnReferenceType = csvDeviceMappingViewManager.ColumnReferenceTypeSelected;
                wizardState.CsvManager.CsvColumnReferenceLabels = csvDeviceMappingViewManager.ColumnReferenceLabels;
            }
        }
    }
}
