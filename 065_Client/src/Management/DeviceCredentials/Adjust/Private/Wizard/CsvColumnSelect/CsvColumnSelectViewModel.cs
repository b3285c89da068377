/*
 * Backs a CSV column-selection wizard page and hands all CSV parsing and view building to
 * ICsvColumnSelectService. ApplyWizardDataToPageAsync asks the service whether the page is skipped
 * or its data changed, and rebuilds the list view only on a change. Refreshes come from the
 * "exclude first line" setter and from combo box changes, and are ignored until
 * setupOfCsvListViewIsReady is true. AppendToWizardData clears that flag again and, when moving
 * forward, stores the selected CSV data in the wizard state.
 */
#nullable enable

using Client.Common.UI.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DevicePassword;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Client.Management.DeviceCredentials.Adjust.Private.Wizard.CsvColumnSelect
{
    internal class CsvColumnSelectViewModel : WizardPageViewModelBase<WizardState>, ICsvColumnSelectViewModel, IWizardPageOnChangeFunctions
    {
        private readonly ICsvColumnSelectService csvColumnSelectService;
        /// <summary>
        /// True only while the page is shown and its list view is built; UpdateCsvListView does
        /// nothing while it is false.
        /// </summary>
        private bool setupOfCsvListViewIsReady;
        private bool excludeFirstLineCheckedValueBehind;

        public CsvColumnSelectViewModel(ICsvColumnSelectService csvColumnSelectService)
        {
            this.csvColumnSelectService = csvColumnSelectService;
            // Every column combo box change refreshes the list, subject to the readiness flag.
            this.csvColumnSelectService.ComboBoxSelectionChange += (o, e) => UpdateCsvListView();
            setupOfCsvListViewIsReady = false;
        }

        // ICsvColumnSelectViewModel

        public override string Title => Resources.DeviceCredentialsAdjustProvide_SelectCsvFileColumnInterpretation;

        public string ExcludeFirstLineText => Resources.DeviceCredentialsAdjustProvide_ExcludeFirstLine;

        public string Instructions { get; private set; }

        public ViewBase? CsvView => csvColumnSelectService?.CsvView;

        public ObservableCollection<List<CellViewWithGrayOutOption>>? CsvListViewItemSource => csvColumnSelectService?.CsvListViewItemSource;

        public bool ExcludeFirstLineChecked
        {
            get => excludeFirstLineCheckedValueBehind;
            set
            {
                // Each assignment refreshes the list. During SetupCsvListView the flag is still
                // false, so that refresh is skipped and the caller runs it afterwards.
                excludeFirstLineCheckedValueBehind = value;
                UpdateCsvListView();
            }
        }

        public bool ExcludeFirstLineEnabled { get; set; }

        /// <summary>
        /// Next stays disabled until the service reports that its column constraints are met.
        /// </summary>
        public override bool CanNavigateToNext => csvColumnSelectService.ConstraintsToMoveToNextWizardPageFulfilled;

        public int InstructionTextBlockMaxWidth { get; set; } = 0;

        // IWizardPage<WizardState>

        public override Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            csvColumnSelectService.UpdateWizardState(wizardState, out var isSkipped, out var wizardStateContentChanged);

            IsSkipped = isSkipped;

            if (!isSkipped)
            {
                if (wizardStateContentChanged)
                {
                    // SetupCsvListView runs before the flag is set, so its own checkbox refresh is
                    // suppressed. The explicit UpdateCsvListView then draws the list once.
                    SetupCsvListView();
                    setupOfCsvListViewIsReady = true;
                    UpdateCsvListView();
                }
                else
                {
                    // Data is unchanged, so the existing view is kept and refreshes are only
                    // re-enabled.
                    setupOfCsvListViewIsReady = true;
                }
            }

            return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
            // Cleared so that events arriving while another page is shown do not update this list.
            setupOfCsvListViewIsReady = false;

            if (direction == WizardDirection.Forward)
            {
                // Going back leaves CsvDataForDevices as it was.
                wizardState.CsvDataForDevices = csvColumnSelectService.GetCsvDataForDevices(ExcludeFirstLineChecked);
            }
        }

        public void OnSizeChanged(SizeChangedEventArgs e, bool isCurrentWizardPage)
        {
            // Example: a width of 600 gives 550; a width of 220 gives 170, which is raised to the
            // floor of 200.
            InstructionTextBlockMaxWidth = Math.Max((int)e.NewSize.Width - 50, 200);
            if (isCurrentWizardPage)
            {
                NotifyAllPropertiesChanged();
            }
        }

        // Private

        private void SetupCsvListView()
        {
            // A file with one row gets the box unchecked and disabled, so its only row is always
            // kept.
            ExcludeFirstLineChecked = csvColumnSelectService.CsvData.RowCount > 1;
            ExcludeFirstLineEnabled = csvColumnSelectService.CsvData.RowCount > 1;

            // An action type not listed here leaves Instructions unchanged.
            switch (csvColumnSelectService.ActionType)
            {
                case ActionType.SetPassword:
                    Instructions = Resources.DeviceCredentialsAdjust_InstructionsCsvPageSetPassword;
                    break;
                case ActionType.AddUser:
                    Instructions = Resources.DeviceCredentialsAdjust_InstructionsCsvPageAddUser;
                    break;
                case ActionType.RemoveUser:
                    Instructions = Resources.DeviceCredentialsAdjust_InstructionsCsvPageRemoveUser;
                    break;
                    // Should not be any mention of list users here
            }

            // Without a combo box manager the view is not built; the error is logged and the page
            // keeps whatever view the service already holds.
            if (csvColumnSelectService.ColumnComboBoxManager is null)
            {
                Telvonex.Core.Logging.Log.Error("Fail to set up CSV column selection view properly");
                return;
            }

            csvColumnSelectService.SetupCsvViewAndCsvListViewItemSource();
        }

        private void UpdateCsvListView()
        {
            if (!setupOfCsvListViewIsReady)
            {
                return;
            }

            csvColumnSelectService.UpdateCsvListViewItemSource(ExcludeFirstLineChecked);
        }
    }
}
