/*
 * Backs the trigger page of the rule editor, where three commands add, edit or remove triggers on
 * the bound Rule, each enabled only while that rule's server is connected.
 * UpdateTriggerCapabilitiesAsync loads camera and device trigger capabilities. Those capabilities
 * are handed to every SelectTriggerDialogViewModel made by the injected factory. Add and edit
 * share one modal dialog path, and a confirmed result writes the dialog's trigger into
 * Rule.Triggers and makes it the only selected trigger.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.CameraConfiguration;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Services.RuleHandling;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    // Internal telemetering naming convention
    // UserInteractionTelemetryResources - Rule - Trigger - [INSERT NAMING]
    internal class TriggerPageViewModel : ViewModelBase, ITriggerPageViewModel
    {
        private readonly IViewService viewService;
        private readonly IConfigureCamerasService configureCamerasService;
        /// <summary>
        /// Invoked on every dialog opening, so each add or edit gets its own view model instance
        /// from this factory.
        /// </summary>
        private readonly Func<SelectTriggerDialogViewModel> selectTriggersDialogViewModelProvider;

        public TriggerPageViewModel(IViewService viewService, IServerInformationService serverInformationService, IConfigureCamerasService configureCamerasService, Func<SelectTriggerDialogViewModel> selectTriggersDialogViewModelProvider)
        {
            this.viewService = viewService;
            this.configureCamerasService = configureCamerasService;
            // Each CanExecute check asks whether Rule's server is connected, passing
            // ServerId.Empty when no rule is bound; adding needs nothing beyond that connection.
            this.AddTriggerCommand = new RelayCommand(this.AddTrigger, () => serverInformationService.IsConnected(this.Rule?.ServerId ?? ServerId.Empty));
            // Edit is enabled only for exactly one selected trigger on a rule that is not a
            // multi-configuration, matching EditTrigger, which takes just the first selected item.
            this.EditTriggerCommand = new RelayCommand(this.EditTrigger, () => this.Rule != null && !this.Rule.IsMultiConfiguration && this.Rule.SelectedTriggers.Count == 1 && serverInformationService.IsConnected(this.Rule?.ServerId ?? ServerId.Empty));
            this.RemoveTriggerCommand = new RelayCommand(this.RemoveTrigger, () => this.Rule != null && this.Rule.SelectedTriggers.Count > 0 && serverInformationService.IsConnected(this.Rule?.ServerId ?? ServerId.Empty));
            this.selectTriggersDialogViewModelProvider = selectTriggersDialogViewModelProvider;
        }

        public ICommand AddTriggerCommand { get; }

        public ICommand EditTriggerCommand { get; }

        public ICommand RemoveTriggerCommand { get; }

        public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities { get; set; }

        public IEnumerable<DeviceTriggerCapabilitiesDto> DeviceTriggerCapabilities { get; set; }

        public AggregatedRuleModel Rule { get => this.Get<AggregatedRuleModel>(); set => this.Set(value); }

        public async Task UpdateTriggerCapabilitiesAsync(ServerId serverId, CancellationToken ct)
        {
            // Both requests start before either is awaited, so they run concurrently, and neither
            // asks for the cached capabilities to be flushed.
            var getCameraTriggersTask = this.configureCamerasService.GetCameraTriggerCapabilitiesAsync(serverId: serverId, shouldFlushCapabilities: false, ct);
            var getDeviceTriggersTask = this.configureCamerasService.GetDeviceTriggerCapabilitiesAsync(serverId: serverId, shouldFlushCapabilities: false, ct);
            await Task.WhenAll(getCameraTriggersTask, getDeviceTriggersTask);
            // A cancellation that arrives after both calls finished still stops here, before
            // either property is overwritten.
            ct.ThrowIfCancellationRequested();

            var cameraTriggers = await getCameraTriggersTask;
            // A null result becomes an empty list, so dialogs opened later get a non-null
            // sequence.
            this.CameraTriggerCapabilities = cameraTriggers ?? new List<CameraTriggerCapabilitiesDto>();

            var deviceTriggers = await getDeviceTriggersTask;
            this.DeviceTriggerCapabilities = deviceTriggers ?? new List<DeviceTriggerCapabilitiesDto>();
        }

        private void AddTrigger()
        {
            Log.Info("ControlEvent - Execute add trigger");
            this.OpenAddEditTriggerDialog(null);
        }

        private void EditTrigger()
        {
            // If the selected item is not a TriggerModel, the cast yields null and the method
            // returns without opening a dialog.
            var currentSelectedTrigger = this.Rule.SelectedTriggers.FirstOrDefault() as TriggerModel;
            if (currentSelectedTrigger is null)
            {
                return;
            }
            
            Log.Info($"ControlEvent - Execute edit trigger: {currentSelectedTrigger}");
            this.OpenAddEditTriggerDialog(currentSelectedTrigger);
        }

        private void RemoveTrigger()
        {
            Log.Info("ControlEvent - Execute remove trigger");
            Asserter.Requires(this.Rule.SelectedTriggers.Count > 0);

            // Regex.Unescape turns escape sequences in the resource text into real characters.
            // Nothing is removed unless the answer is Yes.
            if (this.viewService.ShowMessageBoxWithTelemetry(this, Regex.Unescape(Resources.TriggersPage_Remove), Resources.TriggersPage_Header, MessageBoxButton.YesNo, MessageBoxImage.Question, UserInteractionTelemetryResources.RemoveSelectedTriggers) == MessageBoxResult.Yes)
            {
                // ToList takes a snapshot first, so the loop does not enumerate the selection
                // while removals may change it.
                foreach (var selectedTrigger in this.Rule.SelectedTriggers.Cast<TriggerModel>().ToList())
                {
                    this.Rule.Triggers.Remove(selectedTrigger);
                }
            }
        }

        private void OpenAddEditTriggerDialog(TriggerModel trigger)
        {
            var isAdd = trigger is null;
            // The position is taken before the dialog opens so that a confirmed edit replaces the
            // trigger in place. The value -1 is never used on add.
            var indexOfCurrentSelectedTrigger = isAdd ? -1 : this.Rule.Triggers.IndexOf(trigger);
            if (isAdd)
            {
                Log.Info("ControlEvent - Execute add trigger");
            }
            else
            {
                Log.Info($"ControlEvent - Execute edit trigger: {trigger}");
            }
            
            // Prepare
            SelectTriggerDialogViewModel dialogViewModel = this.selectTriggersDialogViewModelProvider();
            dialogViewModel.DeviceTriggerCapabilities = this.DeviceTriggerCapabilities;
            dialogViewModel.CameraTriggerCapabilities = this.CameraTriggerCapabilities;
            dialogViewModel.ParentRule = this.Rule;
            dialogViewModel.IsEditMode = !isAdd;

            // On every modal opening, ensure a new trigger model is added in the serive (should be only on add, but need in edit scenario due to auto sync of selected properties)
            dialogViewModel.Trigger = isAdd ? trigger : (TriggerModel)trigger.Clone();

            // Call modal
            var result = this.viewService.ShowDialog<SelectTriggerDialog>(this, dialogViewModel);
            // A false or null result leaves Rule untouched.
            if (result != true)
            {
                return;
            }

            if (isAdd)
            {
                // Appends whatever Trigger the dialog view model holds after confirmation.
                this.Rule.Triggers.Add(dialogViewModel.Trigger);
            }
            else
            {
                this.Rule.Triggers[indexOfCurrentSelectedTrigger] = dialogViewModel.Trigger;
                // Only the edit branch sets IsDirty explicitly.
                this.Rule.IsDirty = true;
            }

            // Clear and select added/updated condition in the grid
            this.Rule.SelectedTriggers.Clear();
            this.Rule.SelectedTriggers.Add(dialogViewModel.Trigger);
        }
    }
}
