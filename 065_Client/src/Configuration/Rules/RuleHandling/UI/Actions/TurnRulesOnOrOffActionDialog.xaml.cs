/*
 * Code-behind for a dialog that edits an action turning a set of rules on or off, where the user
 * picks either one rule or several. On load, Rules is filled with the cached rules, minus the ids
 * given to the constructor, sorted by name. Assigning Rules fires SetInitialSelectedRule, which
 * maps the action's stored ids back onto list items. SetRulesSelection then shows one real item, a
 * shared "multiple" placeholder or an empty placeholder, adding that placeholder to Rules. OK
 * writes the chosen ids back into the action's Rules list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

/// <summary>
/// Interaction logic for TurnRulesOnOrOffActionDialog.xaml
/// </summary>
public partial class TurnRulesOnOrOffActionDialog : ActionDialog
{
    /// <summary>
    /// Its change callback works out the selection again each time a new collection is assigned; it
    /// reads TurnRulesOnOrOffAction.Rules without a null check.
    /// </summary>
    public static readonly DependencyProperty RulesProperty =
        DependencyProperty.Register(nameof(Rules), typeof(ObservableCollection<SelectableRuleViewModel>),
            typeof(TurnRulesOnOrOffActionDialog), new PropertyMetadata(SetInitialSelectedRule));

    public static readonly DependencyProperty TurnRulesOnOrOffActionProperty =
        DependencyProperty.Register(nameof(TurnRulesOnOrOffAction), typeof(TurnRulesOnOrOffActionModel),
            typeof(TurnRulesOnOrOffActionDialog));

    public static readonly DependencyProperty SelectedRuleProperty =
        DependencyProperty.Register(nameof(SelectedRule), typeof(SelectableRuleViewModel),
            typeof(TurnRulesOnOrOffActionDialog));

    /// <summary>
    /// Represents the selection of multiple rules.
    /// </summary>
    private static readonly MultipleRulesSelectedViewModel MultipleRulesItem =
        new(Properties.Resources.MultipleSelected);

    /// <summary>
    /// Represents the selection of no rules.
    /// </summary>
    private static readonly SelectableRuleViewModel NoRuleSelectedItem = new(string.Empty);

    private readonly IRuleService ruleService;
    private readonly IViewService viewService;
    /// <summary>
    /// Ids kept out of the selectable list; each cached rule's Id is checked against them in
    /// ActionDialog_Loaded.
    /// </summary>
    private readonly IReadOnlyCollection<int?> ruleIds;
    private readonly Func<SelectMultipleRulesDialogViewModel>
        selectMultipleRulesDialogViewModelProvider;

    public TurnRulesOnOrOffActionDialog(IReadOnlyCollection<int?> ruleIds)
    {
        InitializeComponent();
        this.ruleIds = ruleIds;
        this.ruleService = ServiceResolver.Resolve<IRuleService>();
        this.viewService = ServiceResolver.Resolve<IViewService>();
        this.selectMultipleRulesDialogViewModelProvider =
            ServiceResolver.Resolve<Func<SelectMultipleRulesDialogViewModel>>();

        // Makes WPF query the CanExecute handlers again, so the command buttons show the current
        // state.
        CommandManager.InvalidateRequerySuggested();
    }

    public ObservableCollection<SelectableRuleViewModel> Rules
    {
        get => (ObservableCollection<SelectableRuleViewModel>)GetValue(RulesProperty);
        set => SetValue(RulesProperty, value);
    }

    public override ActionModel Action
    {
        get => TurnRulesOnOrOffAction;
        // A model of any other type becomes null through the as cast.
        set => TurnRulesOnOrOffAction = value as TurnRulesOnOrOffActionModel;
    }

    public TurnRulesOnOrOffActionModel TurnRulesOnOrOffAction
    {
        get => (TurnRulesOnOrOffActionModel)GetValue(TurnRulesOnOrOffActionProperty);
        set => SetValue(TurnRulesOnOrOffActionProperty, value);
    }

    public SelectableRuleViewModel SelectedRule
    {
        get => (SelectableRuleViewModel)GetValue(SelectedRuleProperty);
        set => SetValue(SelectedRuleProperty, value);
    }

    private void ExecuteOk(object sender, ExecutedRoutedEventArgs e)
    {
        Log.Info("ControlEvent - Button OK clicked");

        // The dialog stays open if any binding fails validation.
        if (!DataBindingHelper.ValidateAndUpdate(this))
        {
            return;
        }

        // Rules without an id are skipped in both branches below, e.g. three selected rules where
        // one has no Id give a two-element list.
        TurnRulesOnOrOffAction.Rules.Clear();

        if (SelectedRule is MultipleRulesSelectedViewModel multipleRulesSelected)
        {
            TurnRulesOnOrOffAction.Rules = multipleRulesSelected.SelectedRules
                .Where(r => r.Rule.Id.HasValue).Select(r => r.Rule.Id!.Value).ToList();
        }
        else if (SelectedRule.Rule.Id.HasValue)
        {
            TurnRulesOnOrOffAction.Rules.Add(SelectedRule.Rule.Id.Value);
        }

        DialogResult = true;
    }

    private void CanExecuteOk(object sender, CanExecuteRoutedEventArgs e)
    {
        // OK is enabled only for a real rule with an id, or for a multiple selection with at least
        // one such rule; null and the empty placeholder disable it.
        switch (SelectedRule)
        {
            case null:
                e.CanExecute = false;
                break;
            case MultipleRulesSelectedViewModel multipleRulesSelected:
                e.CanExecute = multipleRulesSelected.SelectedRules
                    .Any(r => r.Rule.Id.HasValue);
                break;
            default:
                if (IsEmptyRuleItem(SelectedRule))
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = SelectedRule.Rule.Id.HasValue;
                }

                break;
        }

        e.Handled = true;
    }

    private void ExecuteSelectMultipleRules(object sender, ExecutedRoutedEventArgs e)
    {
        // Old IsSelected flags are cleared unless the multiple placeholder is current, so the
        // sub-dialog starts with only the current rule ticked.
        if (SelectedRule is not MultipleRulesSelectedViewModel)
        {
            foreach (var rule in Rules)
            {
                rule.IsSelected = false;
            }
        }

        if (SelectedRule != null)
        {
            SelectedRule.IsSelected = true;

            if (SelectedRule is MultipleRulesSelectedViewModel multipleRuleSelected)
            {
                foreach (var rule in multipleRuleSelected.SelectedRules)
                {
                    rule.IsSelected = true;
                }
            }
        }

        // The placeholder items are kept out of the list shown in the sub-dialog.
        var rules = Rules.Where(r => r is not MultipleRulesSelectedViewModel && !IsEmptyRuleItem(r));
        var viewModel = selectMultipleRulesDialogViewModelProvider();
        viewModel.Rules = rules;

        // The ticked rules are applied only on a true result; on cancel the flags stay as set
        // above.
        if (viewService.ShowDialog<SelectMultipleRulesDialog>(this, viewModel) == true)
        {
            SetRulesSelection(viewModel.Rules.Where(r => r.IsSelected));
        }
    }

    private void CanExecuteSelectMultipleRules(object sender, CanExecuteRoutedEventArgs e)
    {
        // Needs at least two entries, placeholders included; a null Rules gives null > 1, which is
        // false.
        e.CanExecute = Rules?.Count > 1;
        e.Handled = true;
    }

    private void SetRulesSelection(IEnumerable<SelectableRuleViewModel> rules)
    {
        // Taken as a list, so a deferred query over Rules runs once and is not run again after
        // Rules is changed below.
        var selectedRules = rules.ToList();

        foreach (var rule in selectedRules)
        {
            rule.IsSelected = true;
        }

        // If no rule matched, the empty placeholder is shown.
        if (!selectedRules.Any())
        {
            SelectEmptyRuleItem();
            return;
        }

        if (selectedRules.Count == 1)
        {
            // The placeholders are removed after selecting, so none stays in the list.
            SelectedRule = selectedRules.First();
            RemoveSpecialRuleItems();
        }
        else
        {
            // The static placeholder is shared by every dialog instance; it takes the new list
            // here.
            MultipleRulesItem.SelectedRules = selectedRules;
            SelectMultipleRulesItem();
        }
    }

    private void SelectMultipleRulesItem()
    {
        // Removing first keeps at most one placeholder in Rules.
        RemoveSpecialRuleItems();
        Rules.Add(MultipleRulesItem);
        SelectedRule = MultipleRulesItem;
    }

    private void SelectEmptyRuleItem()
    {
        RemoveSpecialRuleItems();
        Rules.Add(NoRuleSelectedItem);
        SelectedRule = NoRuleSelectedItem;
    }

    private void RemoveSpecialRuleItems()
    {
        // ToList takes a snapshot, since removing items while enumerating the collection would
        // throw.
        Rules.Where(r => r is MultipleRulesSelectedViewModel || IsEmptyRuleItem(r)).ToList()
            .ForEach(r => Rules.Remove(r));
    }

    private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
    {
        var rules = ruleService.GetCachedRuleDtos()
            .Where(x => !ruleIds.Contains(x.Id)).ToList();

        // Assigning a new collection runs SetInitialSelectedRule through the property callback.
        Rules = new ObservableCollection<SelectableRuleViewModel>(rules.OrderBy(r => r.Name)
            .Select(r => new SelectableRuleViewModel(r)));

        CommandManager.InvalidateRequerySuggested();
    }

    private static void SetInitialSelectedRule(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var dialog = (TurnRulesOnOrOffActionDialog)d;

        // The callback also runs when Rules is set to null.
        if (dialog.Rules == null)
        {
            return;
        }

        // Each stored id maps to the first item with that id, and ids with no item are dropped;
        // e.g. stored [4, 9] with only 4 listed gives a single selection of rule 4.
        dialog.SetRulesSelection(dialog.TurnRulesOnOrOffAction.Rules
            .Select(ruleId => dialog.Rules.FirstOrDefault(r => r.Rule.Id == ruleId))
            .Where(r => r != null));
    }

    private static bool IsEmptyRuleItem(SelectableRuleViewModel ruleItem)
    {
        // Any real rule whose name is empty also counts as the empty placeholder.
        return string.IsNullOrEmpty(ruleItem.Name);
    }
}
