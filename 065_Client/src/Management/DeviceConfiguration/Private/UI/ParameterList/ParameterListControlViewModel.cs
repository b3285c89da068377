namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Clipboard;
using Telvonex.UI.Mvvm;

///
/// ViewModel for the device parameter list
///
internal class ParameterListControlViewModel : ViewModelBase, IParameterListControlViewModel
{
    private readonly IClipboardService clipboardService;
    private readonly ObservableCollection<object> selectedItems;
    private readonly ICommand checkSelectedParametersCommand;
    private readonly ICommand copySelectedParametersCommand;

    private IEnumerable<IListItemViewModel> groupsAndParameters;
    private IList<ParameterViewModelBase> parameters;

    private bool savedShowAllParameters;

    ///
    /// Initializes a new instance of the  class.
    ///
    public ParameterListControlViewModel(IClipboardService clipboardService)
    {
        this.clipboardService = clipboardService;

        this.selectedItems = new ObservableCollection<object>();
        this.checkSelectedParametersCommand = new RelayCommand(this.ToggleCheckSelectedParameters);
        this.copySelectedParametersCommand = new RelayCommand(this.CopySelectedParameters);

        this.groupsAndParameters = new List<IListItemViewModel>();
        this.parameters = new List<ParameterViewModelBase>();

        // savedShowAllParameters starts false, so the first disable/enable cycle restores
        // ShowAllParameters to false.
        this.IsShowAllParametersEnabled = true;
    }

    ///
    /// Property to set if the tree should scroll into and show a selected item in the ListView.
    ///
    public object ScrollIntoView
    {
        get => this.Get<object>();

        set => this.Set<object>(value);
    }

    ///
    /// List of parameter view models (the parameters in this list) used to generate groupsAndParameters list
    ///
    public IList<ParameterViewModelBase> Parameters
    {
        get => this.parameters;

        set
        {
            // Disconnect event handler from the old ParameterViewModels
            foreach (ParameterViewModelBase p in this.parameters)
            {
                // Handlers are detached from the old list so its view models stop marking
                // HasChanges.
                p.IsCheckedChanged -= this.HandleIsCheckedChanged;
            }

            this.parameters = value;

            // Runs before handlers are attached to the new list, so clearing its ticks does not
            // set HasChanges.
            this.IsSelectAllChecked = false;
            // The headed list is built once per assignment. Later changes to the same list are not
            // reflected until it is assigned again.
            this.groupsAndParameters = this.AddGroupHeaders(this.parameters);

            // Connect event handler to the new ParameterViewModels
            foreach (ParameterViewModelBase p in this.parameters)
            {
                p.IsCheckedChanged += this.HandleIsCheckedChanged;
            }

            this.NotifyAllPropertiesChanged();
        }
    }

    ///
    /// Property to check if the  contains any parameters with values.
    /// Used to check if the delete button should be disabled.
    ///
    public bool HasParametersWithValues => this.Parameters.Any(item => item.SourceHasValue);

    ///
    /// Predicate that should return true if the item should be displayed in the list...
    ///
    public Predicate<object> Filter
    {
        get => this.Get<Predicate<object>>();
        set => this.Set(value);
    }

    ///
    /// All the parameters and GroupHeaders that follow the settings set in the UI
    ///
    public IEnumerable<IListItemViewModel> GroupsAndParameters => this.groupsAndParameters;

    ///
    /// Command to toggle the check property of the selected parameters in the tree
    ///
    public ICommand CheckSelectedParametersCommand => this.checkSelectedParametersCommand;

    ///
    /// Command to copy selected parameters to clipboard
    ///
    public ICommand CopySelectedParametersToClipboardCommand => this.copySelectedParametersCommand;

    ///
    /// Items that are currently selected in  in .
    ///
    public ObservableCollection<object> SelectedItems => this.selectedItems;

    ///
    /// IsSelectAllChecked: IsChecked status for selection button in the filter panel
    ///
    public bool? IsSelectAllChecked
    {
        get
        {
            // All() is true on an empty sequence, so this test must come first. With no parameters
            // that have values, the result is false, not true.
            if (this.ParametersWithValues.All(parameter => !parameter.IsChecked))
            {
                return false;
            }

            if (this.ParametersWithValues.All(parameter => parameter.IsChecked))
            {
                return true;
            }

            return null;
        }

        set
        {
            Log.Info("ControlEvent - Changing selection on all parameters to {0}", value);

            // The indeterminate state from a three-state checkbox changes nothing.
            if (!value.HasValue)
            {
                return;
            }

            foreach (ParameterViewModelBase parameter in this.ParametersWithValues)
            {
                // Each assignment raises IsCheckedChanged, so HasChanges becomes true.
                parameter.IsChecked = value.Value;
            }
        }
    }

    ///
    /// ShowAllParameters: Should parameters that are not present in any device be shown
    ///
    public bool ShowAllParameters
    {
        get => this.Get<bool>();

        set
        {
            this.Set(value);

            this.RefreshFilter();
        }
    }

    ///
    /// True if the CheckBox for showing all parameters should be enabled, false otherwise
    ///
    public bool IsShowAllParametersEnabled
    {
        get => this.Get<bool>();

        set
        {
            // Without this guard, a repeated disable would overwrite the saved choice with the
            // forced true.
            if (this.IsShowAllParametersEnabled == value)
            {
                return;
            }

            this.Set(value);

            if (value)
            {
                this.ShowAllParameters = this.savedShowAllParameters;
            }
            else
            {
                // While disabled, all parameters are shown. The user's previous choice is restored
                // on enable.
                this.savedShowAllParameters = this.ShowAllParameters;
                this.ShowAllParameters = true;
            }
        }
    }

    ///
    /// Property to check if the  contains any parameters which are not on all devices.
    /// Used for deciding if CheckBox for showing all parameters should be visible
    ///
    public bool HasUnmutualParameters => this.Parameters.Any(item => !item.ExistsOnAllDevices);

    ///
    /// Property to check if  has been changed
    ///
    public bool HasChanges { get => this.Get<bool>(); private set => this.Set(value); }

    /// <summary>
    /// Select-all and its three-state display only consider parameters that have a source value and
    /// are enabled.
    /// </summary>
    private IEnumerable<ParameterViewModelBase> ParametersWithValues
        => this.Parameters.Where(p => p.SourceHasValue && p.IsEnabled);

    ///
    /// Updates the items in the parameter list to reflect the given parameter values and check all parameter if isChecked is true
    ///
    /// The parameters and their values that should become checked.
    ///  Status for the IsSelectAllChecked in UI
    /// Should the show all parameters CheckBox be enabled
    public void Update(IDictionary<string, string> parameterValues, bool isChecked, bool isShowAllParametersEnabled)
    {
        var oldParameters = this.Parameters;
        // Swapping in an empty list first detaches all handlers. Resetting ticks and values below
        // then does not set HasChanges. Reassigning later reattaches them, rebuilds the groups and
        // clears ticks again.
        this.Parameters = new List<ParameterViewModelBase>();

        foreach (var item in oldParameters)
        {
            var exist = parameterValues.TryGetValue(item.FullName, out string value);

            item.SourceHasValue = exist;
            item.IsChecked = false;

            // A parameter missing from parameterValues keeps its old value. SourceHasValue false
            // hides it through the filter.
            if (exist)
            {
                item.UpdateValue(value);
            }
        }

        this.Parameters = oldParameters;
        this.RefreshFilter(); // value need to be updated before filtable fields
        // This must follow the reassignment above, which reset every tick to false. Ticking here
        // raises HasChanges, which the next lines reset.
        this.IsSelectAllChecked = isChecked;
        this.IsShowAllParametersEnabled = isShowAllParametersEnabled;

        // Last, so the ticks applied just above do not leave the list marked as changed.
        this.HasChanges = false;
    }

    ///
    /// Refresh the filter based on properties in the view model
    ///
    private void RefreshFilter()
    {
        // Clear the filter before to ensure that the ListView is refreshed properly
        this.Filter = null;
        this.Filter = o =>
                                     {
                                         // Items without a source value are always hidden. Headers
                                         // pass regardless of expansion, and parameters only pass
                                         // while their group is expanded. Any item that is not an
                                         // IListItemViewModel throws on the cast.
                                         var item = (IListItemViewModel)o;

                                         return item.SourceHasValue &&
                                                (this.ShowAllParameters || item.ExistsOnAllDevices) &&
                                                (item.IsGroupHeader || item.IsGroupHeaderExpanded);
                                     };
    }

    private void HandleIsCheckedChanged(object sender, EventArgs e)
    {
        // Refreshes every binding, including IsSelectAllChecked and HasChanges.
        this.HasChanges = true;
        this.NotifyAllPropertiesChanged();
    }

    ///
    /// Toggles the IsChecked property of the selected parameters in the UI
    ///
    private void ToggleCheckSelectedParameters()
    {
        Log.Info("ControlEvent - Toggling selected parameters");

        var parameterItems = this.SelectedItems.OfType<ParameterViewModelBase>().ToList();

        // If every selected parameter is ticked, all are unticked; otherwise all are ticked. An
        // empty selection computes false and changes nothing.
        bool shouldCheckSelectedParameters = !parameterItems.All(parameter => parameter.IsChecked);

        foreach (ParameterViewModelBase parameter in parameterItems)
        {
            parameter.IsChecked = shouldCheckSelectedParameters;
        }
    }

    ///
    /// Copys the selected elements to the clipboard. The name and value will be copied in a string form name=value.
    ///
    private void CopySelectedParameters()
    {
        // Group headers in the selection are skipped. Every line ends with "\n", e.g.
        // "a=1\nb=2\n". An empty selection copies an empty string.
        var result = this.SelectedItems
            .OfType<ParameterViewModelBase>()
            .ToList().Aggregate(string.Empty, (current, parameterItem) => current + (parameterItem.GetNameAndValue() + "\n"));

        this.clipboardService.TrySetText(result);
    }

    ///
    /// Enumerates and creates an collection of either  or    .
    ///
    /// The parameters used to create the collection.
    /// String collection of parameters and group headers
    private IEnumerable<IListItemViewModel> AddGroupHeaders(IEnumerable<ParameterViewModelBase> parameters)
    {
        // GroupBy keeps groups in order of first appearance and members in input order. Same-group
        // parameters that are not adjacent end up under one header.
        return parameters.GroupBy(viewModel => viewModel.GroupName)
            .SelectMany(this.AddGroupHeader)
            .ToList();
    }

    ///
    /// IEnumerable of 
    ///
    /// 
    private IEnumerable<IListItemViewModel> AddGroupHeader(IGrouping<string, ParameterViewModelBase> group)
    {
        // The header gets its members and RefreshFilter, so expanding or collapsing it re-applies
        // the filter.
        yield return new GroupHeaderViewModel(group.Key, group.ToList(), this.RefreshFilter);

        foreach (var item in group)
        {
            yield return item;
        }
    }
}
