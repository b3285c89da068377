/*
 * Lists the event categories of the currently selected server on a configuration page, and lets
 * the user create and remove them. OnLoadedAsync fetches the list and attaches handlers that
 * reload it on server change, on reconnection or when an applied message arrives. The same
 * handlers clear the list on any other connection state, and OnUnloadedAsync detaches them again,
 * so load and unload must come in pairs. Selection changes are forwarded to the detail view model,
 * whose update command doubles as this page's apply command. All server calls share one
 * CancellationTokenSource, so starting a call cancels whichever call came before it.
 */
using System;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Client.Common;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.EventCategories
{
    internal class EventCategoriesViewModel : RecordingConfigurationItemBase
    {
        private readonly IEventCategoryService eventCategoryService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private readonly IEventMessenger eventMessenger;
        /// <summary>
        /// Shared by loading, creating and removing. Each of them cancels and disposes the previous
        /// source before making its own, so only the latest server call holds a live token. It is
        /// null after unload.
        /// </summary>
        private CancellationTokenSource? cts;

        public EventCategoriesViewModel(
            IViewService viewService,
            IEventCategoryService eventCategoryService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            Func<EventCategoriesDetails.EventCategoriesDetailViewModel> eventCategoriesDetailViewModelProvider,
            IDispatcherService dispatcherService,
            IEventMessenger eventMessenger) : base(viewService)
        {
            this.viewService = viewService;
            this.eventCategoryService = eventCategoryService;
            ServerSelectionViewModel = serverSelectionControlViewModel;
            this.dispatcherService = dispatcherService;
            this.eventMessenger = eventMessenger;

            // Gives the server selector this item's own permission test (CanManageSystem) as a
            // delegate.
            ServerSelectionViewModel.HasPermission = HasAccess;

            // Each page instance gets its own detail view model from the provider.
            EventCategoriesDetailViewModel = eventCategoriesDetailViewModelProvider.Invoke();

            Categories = new ConcurrentObservableCollection<EventCategoryViewModel>();
            SelectedCategories = new ObservableCollection<EventCategoryViewModel>();

            // Borrowed from the detail view model, so HasUnsavedChanges reflects whether the
            // detail editor can apply.
            ApplyCommand = EventCategoriesDetailViewModel.UpdateCommand;
            // Creating is blocked while IsLoading is true, which keeps a create from starting
            // during a fetch.
            NewEventCategoryCommand = new RelayCommandAsync(
                CreateEventCategoryAsync, () => !IsLoading);
            RemoveEventCategoriesCommand = new RelayCommandAsync(RemoveEventCategoriesAsync, CanRemove);
        }

        /// <summary>
        /// False when there is no apply command; otherwise true only while the apply command can
        /// execute.
        /// </summary>
        public override bool HasUnsavedChanges => ApplyCommand?.CanExecute(null) ?? false;

        public override string HelpTopic => "event-categories";

        public override string AutomationId => "event_categories_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.EventCategories;

        public override string Title => Properties.Resources.EventCategories;

        public override string ToolTip => Properties.Resources.EventCategories;

        public override ConfigureItemId NavigationId => ConfigureItemId.EventCategories;

        public EventCategoriesDetails.EventCategoriesDetailViewModel EventCategoriesDetailViewModel { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsDetailViewCollapsed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<EventCategoryViewModel> Categories
        {
            get => Get<IConcurrentObservableCollection<EventCategoryViewModel>>();
            set => Set(value);
        }

        public ObservableCollection<EventCategoryViewModel> SelectedCategories
        {
            get => Get<ObservableCollection<EventCategoryViewModel>>();
            set => Set(value);
        }

        public EventCategoryViewModel SelectedCategory
        {
            get => Get<EventCategoryViewModel>();
            set => Set(value);
        }

        public ICommand NewEventCategoryCommand { get; }

        public ICommand RemoveEventCategoriesCommand { get; }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            // Cancels any call left over from a previous load before starting a fresh fetch.
            IsDetailViewCollapsed = false;

            // Cancels and disposes the CancellationTokenSource if is not already disposed 
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();

            // Runs on the UI thread at ContextIdle priority. IsLoading brackets the fetch, and
            // InvalidateRequerySuggested makes WPF re-query CanExecute so the commands gated by
            // IsLoading enable again.
            await dispatcherService.DispatchOnUIThreadAsync(async () =>
            {
                IsLoading = true;
                await GetCategoriesAsync();
                IsLoading = false;

                CommandManager.InvalidateRequerySuggested();
            }, DispatcherPriority.ContextIdle);

            // Handlers are attached on every load, which is why OnUnloadedAsync must remove each
            // one to avoid double subscriptions.
            SelectedCategories.CollectionChanged += SelectedCategoriesOnCollectionChanged;

            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;

            eventMessenger.Subscribe<EventCategoriesAppliedArgs>(OnEventCategoriesApplied);
        }
        
        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;

            // Cancels and disposes the CancellationTokenSource if is not already disposed 
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = null;

            // Clearing while the handler is still attached raises CollectionChanged, so the detail
            // view model receives an empty selection before the handler is detached.
            SelectedCategories.Clear();
            SelectedCategories.CollectionChanged -= SelectedCategoriesOnCollectionChanged;
            
            eventMessenger.Unsubscribe<EventCategoriesAppliedArgs>(OnEventCategoriesApplied);
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Only users with system management permission may open this item.
            return permissions.CanManageSystem;
        }
        
        private void OnSelectedServerChanged(object? sender, ServerSelectionChangedEventArgs e)
        {
            // Event handlers are void, so the reload is started without awaiting and its task is
            // handed to CrashOnFaulted.
            ReloadCategoriesAsync().CrashOnFaulted();
        }

        private void OnEventCategoriesApplied(EventCategoriesAppliedArgs e)
        {
            ReloadCategoriesAsync().CrashOnFaulted();
        }

        private void OnSelectedServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs e)
        {
            // A connected server triggers a fresh fetch; any other state empties the list, since
            // its contents no longer match a reachable server.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                ReloadCategoriesAsync().CrashOnFaulted();
            }
            else
            {
                Categories.Clear();
            }
        }

        private void SelectedCategoriesOnCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // ToList passes a snapshot copy, not the live collection, to the detail view model.
            EventCategoriesDetailViewModel.UpdateSelectedCategories(SelectedCategories.ToList());
        }

        private async Task ReloadCategoriesAsync()
        {
            // Unlike OnLoadedAsync, this does not call InvalidateRequerySuggested after loading.
            IsLoading = true;
            await GetCategoriesAsync();
            IsLoading = false;
        }

        private async Task GetCategoriesAsync()
        {
            // Cancels and disposes the CancellationTokenSource if is not already disposed 
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();
            
            // Captured locally so that later replacement of cts by another call does not change
            // the token this fetch uses.
            var cancellationToken = cts.Token;
            
            try
            {
                Log.Info($"getting categories form server with id {ServerSelectionViewModel.SelectedServerId}");

                var categories = await eventCategoryService.GetAllAsync(ServerSelectionViewModel.SelectedServerId,
                    cancellationToken);

                // The list is replaced only after a successful fetch. If an exception passes
                // IsNotFatal, it is logged and the old contents remain.
                Categories.Clear();
                Categories.AddRange(categories);
            }
            catch (Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
        }

        private async Task RemoveEventCategoriesAsync()
        {
            // Counts events across every selected category. For example, selections with 3 and 0
            // events give 3, so the in-use message is formatted with 3; a total of 0 uses the
            // plain message.
            var totalTimesSelectedCategoriesUsed = SelectedCategories.Sum(s => s.NumberOfEvents);

            MessageBoxResult result;
            if (totalTimesSelectedCategoriesUsed > 0)
            {
                var description = string.Format(CultureInfo.InvariantCulture,
                    Properties.Resources.EventCategoriesView_Dialog_RemoveDescriptionCategoriesInUse,
                    totalTimesSelectedCategoriesUsed);

                result = ShowRemoveMessageBox(description);
            }
            else
            {
                result = ShowRemoveMessageBox(Properties.Resources.EventCategoriesView_Dialog_RemoveDescription);
            }

            // Anything other than OK returns before cts or IsLoading are touched.
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // Cancels and disposes the CancellationTokenSource if is not already disposed 
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();
            
            var cancellationToken = cts.Token;
            IsLoading = true;
            
            try
            {
                // Removes every selected category and then refetches. GetCategoriesAsync cancels
                // and replaces the source created just above.
                await eventCategoryService.RemoveAsync(SelectedCategories, cancellationToken);

                await GetCategoriesAsync();
            }
            catch (Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
            // Reached after both success and a logged failure, so IsLoading never stays stuck at
            // true for non-fatal errors.
            IsLoading = false;
            
            // Re-queries CanExecute so the remove and new commands reflect the cleared IsLoading
            // flag.
            CommandManager.InvalidateRequerySuggested();
        }

        private MessageBoxResult ShowRemoveMessageBox(string description)
        {
            // Shows an OK/Cancel warning and records the choice under the remove event category
            // telemetry name.
            return viewService.ShowMessageBoxWithTelemetry(this,
                        description,
                        Properties.Resources.EventCategoriesView_Dialog_RemoveCaption,
                        MessageBoxButton.OKCancel,
                        MessageBoxImage.Warning,
                        MessageBoxResult.Yes, UserInteractionTelemetryResources.RemoveEventCategory);
        }

        private async Task CreateEventCategoryAsync()
        {
            // Cancels and disposes the CancellationTokenSource if is not already disposed 
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();

            var cancellationToken = cts.Token;
            IsLoading = true;
            try
            {
                // The server assigns the new category's id; it starts with the localized default
                // name on the selected server.
                var newCategory = await eventCategoryService.CreateAsync(
                    ServerSelectionViewModel.SelectedServerId, Properties.Resources.EventCategoriesView_NewEventCategory, cancellationToken);
                
                await GetCategoriesAsync();

                // Looks up the new category by id in the freshly fetched list. If it is not
                // already selected, the selection is cleared; if the category was found, it
                // becomes SelectedCategory and the detail view is expanded. If the refetch failed,
                // the lookup yields null and only the clearing happens.
                await dispatcherService.DispatchOnUIThreadAsync(() =>
                {
                    var addedCategory = Categories
                        .FirstOrDefault(c => c.EventCategoryId == newCategory.EventCategoryId);

                    if (!SelectedCategories.Contains(addedCategory))
                    {
                        SelectedCategories.Clear();

                        if (addedCategory is not null)
                        {
                            SelectedCategory = addedCategory;
                            IsDetailViewCollapsed = false;
                        }
                    }
                });
            }
            catch(Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
            // Reset after the try/catch so a logged failure still ends the loading state.
            IsLoading = false;
        }

        private bool CanRemove()
        {
            // Removal needs at least one selected category and no fetch in progress.
            return SelectedCategories.Count > 0 && !IsLoading;
        }
    }
}
