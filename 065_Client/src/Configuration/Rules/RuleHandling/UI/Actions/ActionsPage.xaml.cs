/*
 * Manages a rule's action list on a rule-editing page, through a plain code-behind control and a
 * view model. The view model's add, edit and remove commands are enabled only while the rule's
 * server is connected. Add and edit open a SelectActionsDialog from an injected factory, passing
 * it the device action capabilities last stored by UpdateActionCapabilitiesAsync, or null if none
 * were stored. Remove asks for confirmation and releases virtual IO ports from a shared cache, and
 * that cache is cleared when the page unloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Private;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

using MessageBox = System.Windows.MessageBox;
using Telvonex.Core.Logging;
using Telvonex.Core.Contracts;
using Telvonex.UI.Telemetry;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class ActionsPage : UserControl
    {
        public ActionsPage()
        {
            this.InitializeComponent();
        }
    }

    internal class ActionPageViewModel : ViewModelBase, IActionPageViewModel
    {
        private readonly IViewService viewService;
        private readonly IVirtualIOCacheService virtualIOCacheService;
        private readonly IConfigureCamerasService configureCamerasService;
        private readonly Func<SelectActionsDialogViewModel> selectActionsDialogViewModelProvider;

        public ActionPageViewModel(IViewService viewService, IVirtualIOCacheService virtualIOCacheService, Func<SelectActionsDialogViewModel> selectActionsDialogViewModelProvider, IConfigureCamerasService configureCamerasService, IServerInformationService serverInformationService)
        {
            this.viewService = viewService;
            this.virtualIOCacheService = virtualIOCacheService;
            this.selectActionsDialogViewModelProvider = selectActionsDialogViewModelProvider;
            this.configureCamerasService = configureCamerasService;

            // Add passes null, which the dialog code treats as add mode. With no rule set,
            // ServerId.Empty is what gets checked for a connection.
            AddActionCommand = new RelayCommand(() => OpenAddEditActionDialog(null), () => serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));
            // Edit needs exactly one selected action and is refused for a multi-configuration
            // rule, so the dialog never has to choose between several actions.
            EditActionCommand = new RelayCommand(() => OpenAddEditActionDialog((ActionModel)Rule.SelectedActions.FirstOrDefault()), () => Rule != null && !Rule.IsMultiConfiguration && Rule.SelectedActions.Count == 1 && serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));
            RemoveActionCommand = new RelayCommand(RemoveAction, () => Rule != null && Rule.SelectedActions.Count > 0 && serverInformationService.IsConnected(Rule?.ServerId ?? ServerId.Empty));
        }

        public ICommand AddActionCommand { get; }
        
        public ICommand EditActionCommand { get; }

        public ICommand RemoveActionCommand { get; }

        public IEnumerable<DeviceActionCapabilitiesDto> DeviceActionCapabilities { get; set; }

        public AggregatedRuleModel Rule
        {
            get => Get<AggregatedRuleModel>(nameof(Rule));
            set => Set(value, nameof(Rule));
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Clearing here keeps port bookkeeping from one page visit out of the next.
            virtualIOCacheService.ClearCache();
        }

        public async Task UpdateActionCapabilitiesAsync(ServerId serverId, CancellationToken ct)
        {
            IList<DeviceActionCapabilitiesDto> capabilities = await configureCamerasService.GetDeviceActionCapabilitiesAsync(serverId, ct);
            // If cancellation arrives after the fetch has returned, the result is thrown away
            // rather than replacing the stored capabilities.
            ct.ThrowIfCancellationRequested();
            DeviceActionCapabilities = capabilities;
        }

        private void RemoveAction()
        {
            // The selection is copied with ToList so that removing items from Rule.Actions below
            // cannot change the collection being looped over. Cast assumes every selected item is
            // an ActionModel.
            var removedActions = Rule.SelectedActions.Cast<ActionModel>().ToList();
            Log.Info("ControlEvent - Execute remove action: {0}", CA.Core.Text.Format.List(removedActions));

            Asserter.Requires(removedActions.Count > 0);

            MessageBoxResult result = this.viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.ActionsPage_Remove), Resources.ActionsPage_Header, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveSelectedActions);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            foreach (var action in removedActions)
            {
                // Ports are released only when the cache holds entries and the action is virtual
                // IO. The Value calls below require both DeviceId and VirtualIOPort to be set.
                if (!this.virtualIOCacheService.IsCacheEmpty() &&
                    action.ActionType == ActionType.VirtualIO)
                {
                    var virtualIoAction = action as VirtualIOActionModel;
                    this.virtualIOCacheService.RemovePortFromDevice(virtualIoAction.DeviceId.Value, virtualIoAction.VirtualIOPort.Value);
                }
                Rule.Actions.Remove(action);
            }
        }

        private void OpenAddEditActionDialog(ActionModel action)
        {
            var isAdd = action == null;

            if (isAdd)
            {
                Log.Info("ControlEvent - Execute add action");
            }
            else
            {
                Log.Info($"ControlEvent - Execute edit action: {action}");
            }

            var dialogViewModel = this.selectActionsDialogViewModelProvider();
            dialogViewModel.DeviceActionCapabilities = DeviceActionCapabilities;
            dialogViewModel.ParentRule = Rule;
            dialogViewModel.IsEditMode = isAdd == false;
            // Edit hands the dialog a clone, so cancelling leaves the original action untouched.
            // Add hands over the null action.
            dialogViewModel.Action = isAdd ? action : (ActionModel) action.Clone();

            if (this.viewService.ShowDialog<SelectActionsDialog>(this, dialogViewModel) != true)
            {
                return;
            }

            if (isAdd)
            {
                Rule.Actions.Add(dialogViewModel.Action);
            }
            else
            {
                // The original instance is found by IndexOf and replaced at the same position,
                // which keeps the list order. If it is no longer in the list, the edited copy is
                // discarded. IsDirty is set here explicitly because the item is replaced in place.
                int indexOf = Rule.Actions.IndexOf(action);
                if (indexOf >= 0)
                {
                    Rule.Actions[indexOf] = dialogViewModel.Action;
                    Rule.IsDirty = true;
                }
            }

            // The selection is reset to just the added or edited action, so that action is the one
            // shown as selected.
            Rule.SelectedActions.Clear();
            Rule.SelectedActions.Add(dialogViewModel.Action);
        }
    }

}
