/*
 * Edits a turn-rules-on-or-off action. The user picks one rule from a list of other rules, or
 * several through a separate dialog, and validation writes the chosen rule ids into
 * TurnRulesOnOrOffAction.Rules. InitializeInternalAsync builds the Rules list from the rule
 * service's cache and restores the saved selection, and both that restore and the multi-rule
 * dialog go through SetRulesSelection. The list can hold two special entries: an empty-named item
 * meaning nothing is chosen, and a multiple item standing for a choice of several rules. At most
 * one of them is present at a time.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using ActionType = WindowsClientApi.Services.RuleHandling.Actions.ActionType;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.ArmDisarm;

internal class TurnRulesOnOrOffActionViewModel : StandardSelectableActionViewModelBase
{
    /// <summary>
    /// Owned by this instance, so its SelectedRules are overwritten each time several rules are
    /// chosen in this action only.
    /// </summary>
    private readonly MultipleRulesSelectedViewModel MultipleRulesItem =
        new(Resources.MultipleSelected);

    /// <summary>
    /// Static and shared by all instances; IsEmptyRuleItem recognises it by its empty name, and it
    /// sits in Rules only while nothing is chosen.
    /// </summary>
    private static readonly SelectableRuleViewModel NoRuleSelectedItem = new(string.Empty);

    private readonly IRuleService ruleService;
    private readonly IViewService viewService;
    private readonly Func<SelectMultipleRulesDialogViewModel> selectMultipleRulesDialogViewModelProvider;

    /// <summary>
    /// Ids of the rules already configured on the parent, which are kept out of the selectable
    /// list.
    /// </summary>
    private IReadOnlyCollection<int?> ruleIds;

    public TurnRulesOnOrOffActionViewModel(
        IRuleService ruleService, IViewService viewService,
        Func<SelectMultipleRulesDialogViewModel> selectMultipleRulesDialogViewModelProvider) :
        base(Resources.TurnRulesOnOrOff, Resources.TurnRulesOnOrOff, Resources.TurnRulesOnOrOffDescription,
            ActionType.TurnRulesOnOrOff, "turn_rules_on_or_off",
            UserInteractionTelemetryResources.TurnRulesOnOrOff, "turn_rules_on_or_off_action")
    {
        this.ruleService = ruleService;
        this.viewService = viewService;
        this.selectMultipleRulesDialogViewModelProvider = selectMultipleRulesDialogViewModelProvider;

        // Counts every entry in Rules, special items included, so the dialog is offered once more
        // than one entry is listed.
        SelectMultipleRulesCommand = new RelayCommand(ExecuteSelectMultipleRules, () => Rules.Count() > 1);
    }

    public IConcurrentObservableCollection<SelectableRuleViewModel> Rules { get; } = new ConcurrentObservableCollection<SelectableRuleViewModel>();

    public ICommand SelectMultipleRulesCommand { get; }

    public TurnRulesOnOrOffActionModel TurnRulesOnOrOffAction
    {
        get => Get<TurnRulesOnOrOffActionModel>();
        set => Set(value);
    }

    public SelectableRuleViewModel SelectedRule
    {
        get => Get<SelectableRuleViewModel>();
        set => Set(value);
    }

    public override Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(
        AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
    {
        if (!Validate())
        {
            return Task.FromResult<(bool, ActionModel)>((false, TurnRulesOnOrOffAction));
        }

        // The id list is rebuilt from the current selection on every call. The multiple item adds
        // its selected rules, a single rule adds its own id, and the empty item adds nothing.
        // Entries without an id are skipped, so choosing rules 4 and 9 yields Rules = [4, 9].
        TurnRulesOnOrOffAction.Rules.Clear();
        if (SelectedRule is MultipleRulesSelectedViewModel multipleRulesViewModel)
        {
            TurnRulesOnOrOffAction.Rules = multipleRulesViewModel.SelectedRules.Where(r => r.Rule.Id.HasValue)
                .Select(r => r.Rule.Id!.Value).ToList();
        }
        else if (SelectedRule?.Rule?.Id.HasValue == true)
        {
            TurnRulesOnOrOffAction.Rules.Add(SelectedRule.Rule.Id.Value);
        }

        // The notice appears when the list holds no real rule besides the special items, meaning
        // there is no other rule to pick; it does not change the result.
        if (!Rules.Any(r => r is not MultipleRulesSelectedViewModel && !IsEmptyRuleItem(r)))
        {
            viewService.ShowMessageBoxWithTelemetry(this,
                Regex.Unescape(Resources.NoRulesCreated),
                parentRule.Name,
                MessageBoxButton.OK,
                MessageBoxImage.Information,
                UserInteractionTelemetryResources.AddRulesToDefineTurnRuleOnOrOffAction);
        }

        // Valid only when at least one id was collected.
        return Task.FromResult<(bool, ActionModel)>((TurnRulesOnOrOffAction.Rules.Any(), TurnRulesOnOrOffAction));
    }

    protected override Task InitializeInternalAsync(AggregatedRuleModel parentRule, ActionModel modelToEdit,
        IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
    {
            TurnRulesOnOrOffAction = modelToEdit as TurnRulesOnOrOffActionModel
                                 ?? new TurnRulesOnOrOffActionModel(null, null, ServerId);
            // Rules already configured on the parent rule are left out of the choices, and the
            // list is rebuilt and sorted by name on each initialization.
            ruleIds = parentRule.ConfiguredRules.Select(r => r.Id).ToList();

            Rules.Clear();

            var allRuleDtos = ruleService.GetCachedRuleDtos();
            var selectableRules = allRuleDtos.Where(x => !ruleIds.Contains(x.Id)).ToList();
            Rules.AddRange(selectableRules.OrderBy(r => r.Name).Select(r => new SelectableRuleViewModel(r)));

            // The action model gets the full cached list, including the excluded rules.
            TurnRulesOnOrOffAction.AllRuleDtos = allRuleDtos.ToList();

            SetInitialSelectedRule();

            return Task.CompletedTask;
        }

    /// <summary>
    /// Marks the given rules selected, then shows none, one or several: zero picks the empty item,
    /// one picks that rule, two or more pick this action's multiple item.
    /// </summary>
    private void SetRulesSelection(IEnumerable<SelectableRuleViewModel> rules)
    {
        var selectedRules = rules.ToList();
        foreach (var selectableRuleViewModel in selectedRules)
        {
            selectableRuleViewModel.IsSelected = true;
        }

        if (!selectedRules.Any())
        {
            SelectEmptyRuleItem();
        }
        else if (selectedRules.Count == 1)
        {
            SelectedRule = selectedRules.First();
            // A single real choice needs no special entry, so both special entries are taken out
            // of the list.
            RemoveSpecialRuleItems();
        }
        else
        {
            MultipleRulesItem.SelectedRules = selectedRules;
            SelectMultipleRulesItem();
        }
    }

    /// <summary>
    /// Removing first ensures only one special entry is in the list before this one is appended and
    /// selected.
    /// </summary>
    private void SelectMultipleRulesItem()
    {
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
        var itemsToRemove = Rules.Where(r => r is MultipleRulesSelectedViewModel || IsEmptyRuleItem(r)).ToList();
        itemsToRemove.ForEach(r => Rules.Remove(r));
    }

    private void SetInitialSelectedRule()
    {
        // A saved id with no matching selectable rule yields null here and is skipped.
        SetRulesSelection(TurnRulesOnOrOffAction.Rules.Select(ruleId => Rules.FirstOrDefault(r => r.Rule.Id == ruleId))
            .Where(r => r != null));
    }

    /// <summary>
    /// When the current pick is a single rule, all other check marks are cleared so the dialog
    /// opens with just that rule ticked. When it is the multiple item, its earlier picks are ticked
    /// again.
    /// </summary>
    private void ExecuteSelectMultipleRules()
    {
        if (SelectedRule is not MultipleRulesSelectedViewModel)
        {
            foreach (var selectableRuleViewModel in Rules)
            {
                selectableRuleViewModel.IsSelected = false;
            }
        }

        if (SelectedRule != null)
        {
            SelectedRule.IsSelected = true;
            if (SelectedRule is MultipleRulesSelectedViewModel multipleRulesSelectedViewModel)
            {
                foreach (var rule in multipleRulesSelectedViewModel.SelectedRules)
                {
                    rule.IsSelected = true;
                }
            }
        }

        // Special entries are left out, so the dialog receives the same real rule objects and its
        // ticks land on them directly.
        var availableRules = Rules.Where(r => r is not MultipleRulesSelectedViewModel && !IsEmptyRuleItem(r));
        var viewModel = selectMultipleRulesDialogViewModelProvider();
        viewModel.Rules.AddRange(availableRules);

        // Only an accepted dialog changes the selection; the ticked rules then go through
        // SetRulesSelection.
        if (viewService.ShowDialog<SelectMultipleRulesDialog>(this, viewModel) == true)
        {
            SetRulesSelection(viewModel.Rules.Where(r => r.IsSelected));
        }
    }

    /// <summary>
    /// Any entry with a null or empty name counts as the empty item, including a real rule named
    /// that way.
    /// </summary>
    private static bool IsEmptyRuleItem(SelectableRuleViewModel ruleItem)
    {
        return string.IsNullOrEmpty(ruleItem.Name);
    }
}
