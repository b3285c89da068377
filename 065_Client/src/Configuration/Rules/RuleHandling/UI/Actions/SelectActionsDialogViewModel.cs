/*
 * Backs the dialog that picks a single action for a rule. When it loads, it builds the selectable
 * list from the injected standard actions plus the cached component actions for the rule's server,
 * then preselects an item. Choosing an item starts that item's asynchronous initialization without
 * waiting for it. OK validates the chosen item and stores the resulting model in Action.
 * ParentRule must be set before OnLoaded, because building the list and initializing an item both
 * dereference it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;

using Client.Common.Cache.ComponentActions;
using Client.Common.Cache.ComponentActions.Data;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Actions.Private;
using Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component;
using Client.Properties;

using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions;

public class SelectActionsDialogViewModel : DialogViewModelBase
{
	private readonly IDispatcherService dispatcherService;
	private readonly IComponentActionCacheService componentActionCacheService;
	private readonly IEnumerable<IStandardSelectableActionViewModel> standardActions;
	public IConcurrentObservableCollection<ISelectableActionViewModel> ActionItems { get; } = new ConcurrentObservableCollection<ISelectableActionViewModel>();
	public SelectActionsDialogViewModel(IDispatcherService dispatcherService, IComponentActionCacheService componentActionCacheService, IEnumerable<IStandardSelectableActionViewModel> actions)
	{
		this.dispatcherService = dispatcherService;
		this.componentActionCacheService = componentActionCacheService;
		standardActions = actions;
		// Retry can run only while an item is selected and is neither initialized nor still
		// loading, which is the state left after an initialization that did not complete.
		RetryCommand = new RelayCommandAsync(() => InitializeSelectedItemAsync(SelectedActionItem!), () => SelectedActionItem is not null && !SelectedActionItem.IsInitialized && !SelectedActionItem.IsLoading);
	}
	public ICommand RetryCommand { get; }
	public string Title => IsEditMode ? Resources.SelectActionsDialog_EditAction : Resources.SelectActionsDialog_AddAction;
	/// <summary>
	/// Falls back to "add-actions" when nothing is selected or the selected item has no help topic.
	/// </summary>
	public string HelpTopic => SelectedActionItem?.HelpTopic ?? "add-actions";

	public ActionModel Action
	{
		get => Get<ActionModel>();
		set => Set(value);
	}

	public bool IsEditMode
	{
		get => Get<bool>();
		set
		{
			Set(value);
			OnPropertyChanged(nameof(Title));
		}
	}

	public ISelectableActionViewModel? SelectedActionItem
	{
		get => Get<ISelectableActionViewModel>();
		set
		{
			// Initialization starts before the new value is stored and is not awaited, so faults
			// are routed through CrashOnFaulted. Selecting null skips initialization.
			if (value is not null)
			{
				_ = InitializeSelectedItemAsync(value).CrashOnFaulted();
			}
			Set(value);
			OnPropertyChanged(nameof(HelpTopic));
		}
	}

	public IEnumerable<DeviceActionCapabilitiesDto>? DeviceActionCapabilities { get; set; }
	public AggregatedRuleModel? ParentRule { get; set; }

	public override void OnLoaded()
	{
		base.OnLoaded();

		RefreshActionItems();

		if (Action is ComponentActionModel componentAction)
		{
			// A component view model stands for a whole group, so the match checks the component
			// id and whether the group's dictionary contains the saved action id.
			SelectedActionItem = ActionItems
				.Where(static a => a.ActionType is ActionType.ComponentAction && a.IsEnabled)
				.Cast<ComponentActionViewModel>()
				.FirstOrDefault(a => a.ComponentId == componentAction.ComponentId && a.ComponentActionDictionary.ContainsKey(componentAction.ComponentActionId));
		}
		else
		{
			// With no existing action, the live view or video event action is the default choice.
			SelectedActionItem = Action is not null
				? ActionItems.FirstOrDefault(a => a.ActionType == Action.ActionType && a.IsEnabled)
				: ActionItems.FirstOrDefault(a => a.ActionType == ActionType.OpenLiveViewOrVideoEvent && a.IsEnabled);
		}

		if (SelectedActionItem is null)
		{
			// As a last resort the first enabled item by Name is chosen. The selection stays null
			// if no item is enabled.
			SelectedActionItem = ActionItems.OrderBy(static a => a.Name).FirstOrDefault(t => t.IsEnabled);
		}
	}

	protected override bool OnOkCanExecute(object? parameter) => SelectedActionItem?.Validate() ?? false;

	protected override async Task<bool> OnOkAsync()
	{
		// The tuple pattern accepts only a true flag. Otherwise Action is left unchanged and false
		// is returned.
		if (SelectedActionItem is not null && await SelectedActionItem.TryGetAndValidateAsync(ParentRule!, DeviceActionCapabilities) is (true, var result))
		{
			Action = result;
			return true;
		}

		return false;
	}

	private void RefreshActionItems()
	{
		ActionItems.Clear();

		var actions = new List<ISelectableActionViewModel>();
		actions.AddRange(standardActions);

		// Only component actions from the parent rule's server are offered.
		IEnumerable<ComponentAction> componentActions = componentActionCacheService.GetComponentActions(pa => pa.ServerId == ParentRule!.ServerId);

		// Handle component actions
		var groupedComponentActions =
			componentActions
				.GroupBy(static pa => (pa.ComponentId, pa.GroupName));

		// For example, three cached actions with the same ComponentId and GroupName become one
		// entry. The group's name, description, help topic and status are taken from the first of
		// them.
		foreach (var groupedComponentAction in groupedComponentActions)
		{
			ComponentAction ca = groupedComponentAction.First();
			actions.Add(new ComponentActionViewModel(ca.ComponentId, ca.GroupName ?? string.Empty, ca.GroupDescription, ca.HelpTopicId, ca.ComponentActionGroupStatus, groupedComponentAction.ToList()));
		}

		foreach (ISelectableActionViewModel action in actions)
		{
			// Refresh runs before filtering so that IsVisible reflects the current rule and device
			// capabilities.
			action.Refresh(ParentRule!, DeviceActionCapabilities);
		}

		ActionItems.AddRange(actions.Where(static i => i.IsVisible));
	}

	private async Task InitializeSelectedItemAsync(ISelectableActionViewModel item)
	{
		// The existing action is passed only in edit mode, and only when its type matches the
		// item's. Otherwise the item initializes from null.
		await item.InitializeAsync(ParentRule!, IsEditMode && Action.ActionType == item.ActionType ? Action : null, DeviceActionCapabilities, ParentRule!.Triggers.OfType<ICameraTrigger>().FirstOrDefault()?.Camera);

		// Asks WPF to re-query CanExecute on the UI thread so that Retry and OK reflect the item's
		// new state.
		dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
	}
}
