namespace Client.Management.DeviceConfiguration.Private.UI.ParameterList;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

/// <summary>
/// Parameter list state. GroupsAndParameters is a flat list: each group header comes before its
/// parameters. Filter decides which items are visible. IsSelectAllChecked is null when the
/// selection is partial.
/// </summary>
interface IParameterListControlViewModel
{
    /// <summary>
    /// Gets or sets the scroll into view.
    /// </summary>
    object ScrollIntoView { get; set; }

    /// <summary>
    /// Gets or sets the parameters.
    /// </summary>
    IList<ParameterViewModelBase> Parameters { get; set; }

    /// <summary>
    /// Gets the group and parameter models (for grouped parameters: first item is group header containing parameters, subsequent items are parameters).
    /// </summary>
    IEnumerable<IListItemViewModel> GroupsAndParameters { get; }

    /// <summary>
    /// Gets or sets the filter.
    /// </summary>
    Predicate<object> Filter { get; set; }

    /// <summary>
    /// Gets a boolean governing the state of <see cref="CheckBox.IsChecked"/> in the <see cref="ListBox"/>.
    /// </summary>
    /// <remarks>null => Indeterminate state.</remarks>
    bool? IsSelectAllChecked { get; set; }

    /// <summary>
    /// Gets a value indicating whether this instance has changes.
    /// </summary>
    bool HasChanges { get; }

    /// <summary>
    /// Gets a value indicating whether this instance has parameters with values.
    /// </summary>
    bool HasParametersWithValues { get; }

    /// <summary>
    /// True when some parameters exist on only some of the selected devices.
    /// </summary>
    bool HasUnmutualParameters { get; }

    /// <summary>
    /// Gets the check selected parameters command.
    /// </summary>
    ICommand CheckSelectedParametersCommand { get; }

    /// <summary>
    /// Gets the copy selected parameters to clipboard command.
    /// </summary>
    ICommand CopySelectedParametersToClipboardCommand { get; }

    /// <summary>
    /// Gets the selected items.
    /// </summary>
    ObservableCollection<object> SelectedItems { get; }

    /// <summary>
    /// Updates the specified parameter values.
    /// </summary>
    /// <param name="parameterValues">The parameter values.</param>
    /// <param name="isChecked">If set to true, all parameters in the list will be checked.</param>
    /// <param name="isShowAllParametersEnabled">If set to <c>true</c> [is show all parameters enabled].</param>
    void Update(IDictionary<string, string> parameterValues, bool isChecked, bool isShowAllParametersEnabled);
}
