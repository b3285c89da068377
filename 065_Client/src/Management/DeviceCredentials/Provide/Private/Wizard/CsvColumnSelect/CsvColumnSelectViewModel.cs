namespace Client.Management.DeviceCredentials.Provide.Private.Wizard.CsvColumnSelect
{
    using System;
    using System.Windows.Controls;

    using Telvonex.Core.Diagnostics;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.DeviceCredentials.Shared.Wizard;
    using Client.Properties;

/// <summary>
/// Represents the view model for the CSV column selection wizard page.
/// </summary>
internal class CsvColumnSelectViewModel : WizardPageViewModelBase<WizardState>, ICsvColumnSelectViewModel, IWizardPageOnChangeFunctions
{
    private readonly ICsvColumnSelectService csvColumnSelectService;

    /// <summary>
    ///     Holds a value indicating if the setup of the CsvListView is done which populates it with data.
    /// </summary>
    private bool setupOfCsvListViewIsReady;

    /// <summary>
    /// The behind value for ExcludeFirstLineChecked.
    /// </summary>
    private bool excludeFirstLineCheckedValueBehind;

    /// <summary>
    ///     Initializes a new instance of the <see cref="CsvColumnSelectViewModel" /> class.
    /// </summary>
    /// <param name="csvColumnSelectService">The <see cref="ICsvColumnSelectService"/></param>
    public CsvColumnSelectViewModel(ICsvColumnSelectService csvColumnSelectService)
    {
        this.csvColumnSelectService = csvColumnSelectService;
        // The handler is attached once and never detached, so this view model stays reachable for
        // as long as the service raises the event.
        this.csvColumnSelectService.ComboBoxSelectionChange += (o, e) => { this.UpdateCsvListView(); };

        // Starts false so that combo box changes and the ExcludeFirstLineChecked setter do nothing
        // until ApplyWizardDataToPageAsync has set up the list view.
        this.setupOfCsvListViewIsReady = false;
    }

    /// <summary>
    /// Gets the title of this wizard page. This title is visible in the wizard.
    /// </summary>
    public override string Title
    {
        get
        {
            return Resources.DeviceCredentialsAdjustProvide_SelectCsvFileColumnInterpretation;
        }
    }

    /// <inheritdoc />
    public string ExcludeFirstLineText
    {
        get
        {
            return Resources.DeviceCredentialsAdjustProvide_ExcludeFirstLine;
        }
    }

    /// <inheritdoc />
    public string Instructions { get; private set; }

    /// <inheritdoc />
    public ViewBase CsvView
    {
        get
        {
            return this.csvColumnSelectService?.CsvView;
        }
    }

    /// <inheritdoc />
    public System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.List<CellViewWithGrayOutOption>> CsvListViewItemSource
    {
        get
        {
            return this.csvColumnSelectService?.CsvListViewItemSource;
        }
    }

    /// <inheritdoc />
    public bool ExcludeFirstLineChecked
    {
        get
        {
            return this.excludeFirstLineCheckedValueBehind;
        }

        set
        {
            this.excludeFirstLineCheckedValueBehind = value;
            this.UpdateCsvListView();
        }
    }

    /// <inheritdoc />
    public bool ExcludeFirstLineEnabled { get; set; }

    /// <inheritdoc />
    public override bool CanNavigateToNext => this.csvColumnSelectService.ConstraintsToMoveToNextWizardPageFulfilled;

    /// <inheritdoc />
    public int InstructionTextBlockMaxWidth { get; set; }

    /// <inheritdoc/>
    public override System.Threading.Tasks.Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        // The service decides both whether this page is skipped and whether the list view needs a
        // fresh setup, so neither is derived here.
        this.csvColumnSelectService.UpdateWizardState(wizardState, out var isSkipped, out var setupCsvListView);
        this.IsSkipped = isSkipped;
        if (!isSkipped)
        {
            if (setupCsvListView)
            {
                // SetupCsvListView sets ExcludeFirstLineChecked while the ready flag is still
                // false, so its setter skips the update; the explicit update call after the flag
                // is raised then fills the view exactly once.
                this.SetupCsvListView();
                this.setupOfCsvListViewIsReady = true;
                this.UpdateCsvListView();
            }
            else
            {
                // The list view keeps its earlier content here, and the flag only re-enables
                // updates from later check box or combo box changes.
                this.setupOfCsvListViewIsReady = true;
            }
        }

        return Telvonex.Core.Threading.TaskBuilder.FromIsCompleted();
    }

    /// <inheritdoc/>
    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
        // Cleared on leaving in either direction, so edits made while the page is hidden do not
        // update the list view.
        this.setupOfCsvListViewIsReady = false;
        if (direction is WizardDirection.Forward)
        {
            // Only moving forward writes the parsed rows into the wizard state; going back leaves
            // the earlier CsvDataForDevices untouched.
            wizardState.CsvDataForDevices = this.csvColumnSelectService.GetCsvDataForDevices(this.ExcludeFirstLineChecked);
        }
    }

    /// <inheritdoc />
    public void OnSizeChanged(System.Windows.SizeChangedEventArgs e, bool isCurrentWizardPage)
    {
        // Keeps 50 pixels of margin with a floor of 200, e.g. a width of 600 gives 550, and a
        // width of 220 gives 200 rather than 170.
        this.InstructionTextBlockMaxWidth = Math.Max((int)e.NewSize.Width - 50, 200);
        if (isCurrentWizardPage)
        {
            // Notifying only for the current page avoids refreshing bindings of pages that are not
            // shown.
            this.NotifyAllPropertiesChanged();
        }
    }

    /// <summary>
    ///     Sets up the  data in the wizard object.
    /// </summary>
    private void SetupCsvListView()
    {
        // Set the value for ExcludeFirstLineChecked.
        this.ExcludeFirstLineChecked = this.csvColumnSelectService.CsvData.RowCount > 1;
        // A file with a single row cannot have a header plus data, so excluding the first line is
        // unchecked and disabled for it.
        this.ExcludeFirstLineEnabled = this.csvColumnSelectService.CsvData.RowCount > 1;

        this.Instructions = Resources.DeviceCredentialsProvide_InstructionsCsvPage;

        // Make sure that ColumnComboBoxManager is setup.
        if (this.csvColumnSelectService.ColumnComboBoxManager == null)
        {
            // The service setup below is skipped in this case, so the page is left without a
            // populated view.
            Log.Error("Fail to set up CSV column selection view properly");
            return;
        }

        this.csvColumnSelectService.SetupCsvViewAndCsvListViewItemSource();
    }

    /// <summary>
    ///     Updates whats shown to the user in the GridView.
    /// </summary>
    private void UpdateCsvListView()
    {
        // Check if enough setup has been done in order to update the GridView.
        if (!this.setupOfCsvListViewIsReady)
        {
            return;
        }

        this.csvColumnSelectService.UpdateCsvListViewItemSource(this.ExcludeFirstLineChecked);
    }
}
}
