/*
 * View model for the multi-rule selection dialog. It holds the rules on offer and the rows the
 * grid currently has selected, stored as plain objects. A single command applies a checked state
 * across all selected rows at once. Each rule keeps its own checked state in its IsSelected flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

internal class SelectMultipleRulesDialogViewModel : DialogViewModelBase
{
    #region Construction

    public SelectMultipleRulesDialogViewModel()
    {
        SelectCommand = new RelayCommand(SelectRules);
        SelectedRules = new ObservableCollection<object>();
    }

    #endregion Construction

    #region Properties

    /// <summary>
    /// Gets and sets Rules.
    /// </summary>
    public IEnumerable<SelectableRuleViewModel> Rules
    {
        get;
        set;
    }

    /// <summary>
    /// Gets and sets the selected rules.
    /// </summary>
    public ObservableCollection<object> SelectedRules
    {
        get;
        set;
    }

    #endregion Properties

    #region Commands

    public ICommand SelectCommand
    {
        get;
        set;
    }

    #endregion

    #region Commands methods

    /// <summary>
    /// A parameter that is one of the selected rows spreads its IsSelected value to every selected
    /// row. A null parameter with rows selected flips them all to the opposite of the first
    /// selected row's value; for example, first row true sets all to false. A rule outside the
    /// selection, or an empty selection, changes nothing. SelectedRules must hold only
    /// SelectableRuleViewModel items, because Cast runs before any check.
    /// </summary>
    private void SelectRules(object obj)
    {
        var model = obj as SelectableRuleViewModel;

        var selectedRules = SelectedRules.Cast<SelectableRuleViewModel>().ToList();

        if (model != null && SelectedRules.Contains(model))
        {
            selectedRules.ForEach(m => m.IsSelected = model.IsSelected);
            return;
        }

        if (model is not null || !SelectedRules.Any())
        {
            return;
        }

        var select = !selectedRules.First().IsSelected;
        selectedRules.ForEach(m => m.IsSelected = select);
    }

    #endregion
}
