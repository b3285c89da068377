/*
 * Backs the dialog where a rule trigger is picked for adding or editing. On load it rebuilds the
 * visible item list from the injected standard triggers plus one component item per cached
 * component trigger group on the parent rule's server. Each item is refreshed against the rule,
 * the current trigger and the device and camera capabilities, and then one item is preselected.
 * Selecting an item starts its asynchronous initialization, and the retry command reruns it. OK
 * builds and validates a model from the selected item and stores it in Trigger only when that
 * succeeds. ParentRule must be set before loading, because the cache query reads its ServerId.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.ComponentTriggers;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Component;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public class SelectTriggerDialogViewModel : DialogViewModelBase
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IComponentTriggerCacheService componentTriggerCacheService;
        private readonly IEnumerable<IStandardSelectableTriggerViewModel> standardTriggers;

        public SelectTriggerDialogViewModel(IDispatcherService dispatcherService, IComponentTriggerCacheService componentTriggerCacheService,
            IEnumerable<IStandardSelectableTriggerViewModel> triggers)
        {
            this.dispatcherService        = dispatcherService;
            this.componentTriggerCacheService = componentTriggerCacheService;
            this.standardTriggers         = triggers;

            // Retry is enabled only for a selected item that is neither initialized nor loading.
            this.RetryCommand = new RelayCommandAsync(() => InitializeSelectedItemAsync(SelectedTriggerItem), () => SelectedTriggerItem != null && !SelectedTriggerItem.IsInitialized && !SelectedTriggerItem.IsLoading);
        }

        public IConcurrentObservableCollection<ISelectableTriggerViewModel> TriggerItems { get; } = new ConcurrentObservableCollection<ISelectableTriggerViewModel>();
        public ICommand RetryCommand { get; }

        public string Title => !this.IsEditMode ? Resources.AddTriggerDialog_AddTrigger : Resources.AddTriggerDialog_EditTrigger;

        /// <summary>
        /// Falls back to the generic help topic when nothing is selected or the selected item has
        /// no topic.
        /// </summary>
        public string HelpTopic => this.SelectedTriggerItem?.HelpTopic ?? "add-triggers";

        public TriggerModel Trigger
        {
            get => Get<TriggerModel>(nameof(Trigger));
            set => Set(value, nameof(Trigger));
        }

        public bool IsEditMode
        {
            get => Get<bool>(nameof(IsEditMode));
            set
            {
                Set(value, nameof(IsEditMode));
                // Title is derived from IsEditMode, so its change notification has to be raised
                // here.
                OnPropertyChanged(nameof(Title));
            }
        }

        public ISelectableTriggerViewModel SelectedTriggerItem
        {
            get => Get<ISelectableTriggerViewModel>(nameof(SelectedTriggerItem));
            set
            {
                if (value != null)
                {
                    // Initialization is started without being awaited, before the value is stored,
                    // and faults go through CrashOnFaulted. A null selection skips initialization.
                    _ = this.InitializeSelectedItemAsync(value).CrashOnFaulted();
                }
                Set(value, nameof(SelectedTriggerItem));
                OnPropertyChanged(nameof(HelpTopic));
            }
        }

        public IEnumerable<DeviceTriggerCapabilitiesDto> DeviceTriggerCapabilities { get; set; }
        public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities { get; set; }

        public AggregatedRuleModel ParentRule { get; set; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The list must be rebuilt before any of the selection lookups below run.
            this.RefreshTriggerItems();

            // Component items can share a TriggerType across groups, so GroupId and ComponentId
            // are also matched to find the exact group being edited.
            if (Trigger is ComponentTriggerModel componentTrigger)
            {
                this.SelectedTriggerItem = TriggerItems.FirstOrDefault(a => a.TriggerType == Trigger.TriggerType && a.IsEnabled && a is ComponentTriggerViewModel c && c.GroupId == componentTrigger.GroupId && c.ComponentId == componentTrigger.ComponentId);
            }
            else if (Trigger != null)
            {
                this.SelectedTriggerItem = TriggerItems.FirstOrDefault(a => a.TriggerType == Trigger.TriggerType && a.IsEnabled);
            }
            else
            {
                // With no trigger set, the enabled device event item is the default.
                this.SelectedTriggerItem = TriggerItems.FirstOrDefault(a => a.TriggerType == TriggerType.DeviceEvent && a.IsEnabled);
            }

            // The last fallback is the alphabetically first enabled item, and the selection stays
            // null if no item is enabled.
            if (this.SelectedTriggerItem == null)
            {
                this.SelectedTriggerItem = TriggerItems.OrderBy(a => a.Name).FirstOrDefault(t => t.IsEnabled);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
        }

        protected override bool OnOkCanExecute(object parameter)
        {
            // OK stays disabled while nothing is selected.
            return this.SelectedTriggerItem?.Validate() ?? false;
        }

        protected override async Task<bool> OnOkAsync()
        {
            if (this.SelectedTriggerItem != null)
            {
                (bool success, TriggerModel triggerModel) = await this.SelectedTriggerItem.TryGetAndValidateAsync(this.ParentRule, this.DeviceTriggerCapabilities, this.CameraTriggerCapabilities);

                // On failure Trigger keeps its previous value.
                if (success)
                {
                    this.Trigger = triggerModel;
                }

                return success;
            }

            return false;
        }

        private void RefreshTriggerItems()
        {
            // Clearing first keeps repeated loads from duplicating items.
            this.TriggerItems.Clear();

            List<ISelectableTriggerViewModel> items = new List<ISelectableTriggerViewModel>();

            items.AddRange(this.standardTriggers);

            // Only groups on the parent rule's server are included. Each group receives the
            // triggers matching its server, component and group ids.
            foreach (var group in this.componentTriggerCacheService.GetComponentTriggerGroups(pa=> pa.ServerId == ParentRule.ServerId))
            {
                items.Add(new ComponentTriggerViewModel(group.ComponentId, group.ComponentTriggerGroupId, group.Name, group.Description, group.HelpTopicId, 
                    this.componentTriggerCacheService.GetComponentTriggers(t => t.ServerId == group.ServerId && t.ComponentId == group.ComponentId && t.ComponentTriggerGroupId == group.ComponentTriggerGroupId)));
            }

            foreach (ISelectableTriggerViewModel triggerItem in items)
            {
                // Every item is refreshed with the current rule, trigger and capabilities before
                // IsVisible is read for filtering.
                triggerItem.Refresh(ParentRule, Trigger, DeviceTriggerCapabilities, CameraTriggerCapabilities);
            }

            this.TriggerItems.AddRange(items.Where(i=>i.IsVisible));
        }

        private async Task InitializeSelectedItemAsync(ISelectableTriggerViewModel item)
        {
            // The existing trigger is passed only in edit mode and only to an item of the same
            // trigger type, so every other item initializes without it.
            await item.InitializeAsync(ParentRule, IsEditMode && Trigger.TriggerType == item.TriggerType ? Trigger : null, DeviceTriggerCapabilities, CameraTriggerCapabilities);

            // Initialization changes item state that the command enable checks read, so a requery
            // is dispatched to the UI thread.
            this.dispatcherService.BeginDispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }
    }
}
