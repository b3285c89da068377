/*
 * Exposes the CSV column selection page of the provide wizard: the parsed CSV data, the column
 * combo box manager, a flag that says whether the next page may be reached, and the list view
 * source and view. UpdateWizardState reports through out values whether the page should be skipped
 * and whether the UI data changed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Client.Management.DeviceCredentials.Shared.Wizard;
using Client.Management.DeviceCredentials.Shared.Wizard.CsvColumnSelect;
using Client.Common.CsvParser;
using System.Windows.Controls;
using System;

namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    internal interface ICsvColumnSelectService
    {
        event EventHandler ComboBoxSelectionChange;

        bool ConstraintsToMoveToNextWizardPageFulfilled { get; }

        IColumnComboBoxManagerBase ColumnComboBoxManager { get; }

        WizardStateBase WizardState { get; }

        CsvData CsvData { get; }

        ObservableCollection<List<CellViewWithGrayOutOption>> CsvListViewItemSource { get; }

        ViewBase CsvView { get; }

        void UpdateWizardState(WizardStateBase newWizardState, out bool wizardPageShouldBeSkipped, out bool userInterfaceDataChanged);

        List<CsvDataForDevice> GetCsvDataForDevices(bool excludeFirstLineChecked);

        void SetupCsvViewAndCsvListViewItemSource();

        void UpdateCsvListViewItemSource(bool excludeFirstLineChecked);
    }
}
