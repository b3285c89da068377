/*
 * Provide-specific rules for the CSV column-selection page, built on the shared base service. It
 * initialises the combo box manager with the CSV column count and skips the page unless the wizard
 * method is File. Moving on is allowed only when a password column and either a MAC address or an
 * address column are mapped. Changed UI data is detected by comparing the state's CsvData
 * reference with the one seen on the previous call.
 */
using Telvonex.Core.Logging;
using Client.Common.CsvParser;
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    internal class CsvColumnSelectService : CsvColumnSelectServiceBase, ICsvColumnSelectService
    {
        private CsvData previousCsvData = null;
        public CsvColumnSelectService(IColumnComboBoxManager columnComboBoxManager)
        {
            InitBase(columnComboBoxManager);
        }

        public bool ConstraintsToMoveToNextWizardPageFulfilled
        {
            get
            {
                // Example: address plus password passes; MAC address alone fails; password alone
                // fails.
                var macOrAddressIndexSet = ColumnComboBoxManager.ColumnIndexMacAddress.HasValue || ColumnComboBoxManager.ColumnIndexAddress.HasValue;
                var passwordIndexSet = ColumnComboBoxManager.ColumnIndexPassword.HasValue;
                return macOrAddressIndexSet && passwordIndexSet;
            }
        }

        protected override void InitColumnComboBoxManager()
        {
            (ColumnComboBoxManager as ColumnComboBoxManager)?.Init(CsvData.ColumnCount);
        }

        protected override bool WizardPageShouldBeSkipped()
        {
            var wizardState = WizardState as WizardState;
            bool isFile = wizardState?.MethodType == Shared.Wizard.MethodType.File;
            return !isFile;
        }

        protected override bool UserInterfaceDataChanged()
        {
            var wizardState = WizardState as WizardState;
            if(wizardState == null)
            {
                Log.Error("Csv column select failure");
                return false;
            }

            // Reference comparison: the same CsvData object counts as unchanged. The first
            // non-null value after construction counts as changed.
            var csvDataChanged = wizardState.CsvData != previousCsvData;
            previousCsvData = wizardState.CsvData;
            return csvDataChanged;
        }
    }
}
