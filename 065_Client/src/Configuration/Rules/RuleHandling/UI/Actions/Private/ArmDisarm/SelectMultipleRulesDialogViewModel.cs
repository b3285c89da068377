/*
 * Keeps the check state of all rules in the current list selection in step, driven by
 * SelectCommand. Rules holds the rows, and SelectedRules holds the selected items as plain
 * objects, which are cast back to SelectableRuleViewModel each time the command runs.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm
{
    internal class SelectMultipleRulesDialogViewModel : DialogViewModelBase
    {
        public IConcurrentObservableCollection<SelectableRuleViewModel> Rules { get; } = new ConcurrentObservableCollection<SelectableRuleViewModel>();
        public ObservableCollection<object> SelectedRules { get; } = new ObservableCollection<object>();
        public SelectMultipleRulesDialogViewModel()
        {
            SelectCommand = new RelayCommand(SelectRules);
        }
        public ICommand SelectCommand { get; set; }

        private void SelectRules(object obj)
        {
            SelectableRuleViewModel? multipleRulesSelectedViewModel = obj as SelectableRuleViewModel;
            List<SelectableRuleViewModel> selectedRules = SelectedRules.Cast<SelectableRuleViewModel>().ToList();
            // When the argument is a rule inside the selection, its IsSelected value is copied to
            // every selected rule. A rule outside the selection changes nothing.
            if (multipleRulesSelectedViewModel != null && SelectedRules.Contains(multipleRulesSelectedViewModel))
            {
                selectedRules.ForEach(m => m.IsSelected = multipleRulesSelectedViewModel.IsSelected);
            }
            else if (multipleRulesSelectedViewModel == null && SelectedRules.Any())
            {
                // With no rule argument, the first selected rule decides the new state for all of
                // them. For example, if the first is false, every selected rule becomes true.
                bool isSelected = !selectedRules.First().IsSelected;
                selectedRules.ForEach(m => m.IsSelected = isSelected);
            }
        }
    }
}
