/*
 * Gives the adjust-credentials wizard's CSV column page its rules: whether the page is shown,
 * whether a password column is offered, and when the user may go on. The base class holds the CSV
 * data, the wizard state and the combo box manager, and these overrides only read them.
 * UserInterfaceDataChanged keeps the last CSV data and password setting so the page is rebuilt
 * only when either of them differs.
 */
#nullable enable

using Telvonex.Core.Logging;
using Client.Common.CsvParser;
using Client.Management.DeviceCredentials.Adjust.Private.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    internal class CsvColumnSelectService : CsvColumnSelectServiceBase, ICsvColumnSelectService
    {
        /// <summary>
        /// Both fields are null until the first check. Because a bool never equals a null bool?,
        /// the first call always reports a change.
        /// </summary>
        private CsvData? previousCsvData;
        private bool? previousShowPassword;

        public CsvColumnSelectService(IColumnComboBoxManager columnComboBoxManager)
        {
            InitBase(columnComboBoxManager);
        }

        // ICsvColumnSelectService

        public bool ShowPassword =>
            (WizardState as WizardState)?.ActionType == ActionType.SetPassword ||
            (WizardState as WizardState)?.ActionType == ActionType.AddUser;

        /// <summary>
        /// Any other state type falls back to ListUsers, for which the next-page constraint is
        /// always false.
        /// </summary>
        public ActionType ActionType => (WizardState as WizardState)?.ActionType ?? ActionType.ListUsers;

        public bool ConstraintsToMoveToNextWizardPageFulfilled
        {
            get
            {
                // Either a MAC address column or an address column is enough to locate the device.
                var ipAddressSpecified = ColumnComboBoxManager.ColumnIndexMacAddress != null || ColumnComboBoxManager.ColumnIndexAddress != null;
                var userSpecified = ColumnComboBoxManager.ColumnIndexUser != null;
                var passwordSpecified = ColumnComboBoxManager.ColumnIndexPassword != null;

                switch (ActionType)
                {
                    // For example, SetPassword with MAC and Password columns chosen passes; no
                    // User column is needed.
                    case ActionType.SetPassword:
                        return ipAddressSpecified && passwordSpecified;
                    case ActionType.AddUser:
                        return ipAddressSpecified && userSpecified && passwordSpecified;
                    case ActionType.RemoveUser:
                        return ipAddressSpecified && userSpecified;
                    case ActionType.ListUsers:   // Not possible to get this action here
                    default:
                        return false;
                }
            }
        }

        // CsvColumnSelectServiceBase

        protected override void InitColumnComboBoxManager()
        {
            (ColumnComboBoxManager as ColumnComboBoxManager)?.Init(CsvData.ColumnCount, ShowPassword);
        }

        protected override bool WizardPageShouldBeSkipped()
        {
            var wizardState = WizardState as WizardState;
            var csvSourceAttemptingToUseAction = wizardState?.MethodType == Shared.Wizard.MethodType.File && (
                wizardState?.ActionType == ActionType.SetPassword ||
                wizardState?.ActionType == ActionType.AddUser ||
                wizardState?.ActionType == ActionType.RemoveUser);

            // The page is shown only for a file source with set password, add user or remove user;
            // a missing state is also skipped.
            return !csvSourceAttemptingToUseAction;
        }

        protected override bool UserInterfaceDataChanged()
        {
            var wizardState = WizardState as WizardState;
            if (wizardState is null)
            {
                // The previous values stay unchanged when the state is missing.
                Log.Error("Csv column select failure");
                return false;
            }

            var uiDataChanged =
                wizardState.CsvData != previousCsvData ||
                ShowPassword != previousShowPassword;

            previousCsvData = wizardState.CsvData;
            previousShowPassword = ShowPassword;

            return uiDataChanged;
        }
    }
}
