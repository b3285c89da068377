/*
 * Backs a picker of event categories limited to the servers passed to SetConfiguration, built from
 * the event category cache with the EventCategoryModel.Null placeholder always appended last.
 * While loaded, every EventCategoriesChanged from the cache rebuilds the list on the UI thread and
 * restores the selection by id and server. SelectCommonEventCategory selects the one category
 * shared by a set of record actions, or clears the selection when they disagree. The edit and new
 * commands open the editor dialog; a category created here is remembered by id so that the next
 * cache refresh selects it. OnLoaded and OnUnloaded must be paired, since they subscribe to and
 * unsubscribe from the cache event.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.EventCategory;
using Client.Configuration.EventCategories;
using Client.Configuration.EventCategories.EventCategoriesDetails;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.Data.EventCategories;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WindowsClientApi.Services.EventCategories;

namespace Client.Configuration.Rules.Controls.EventCategorySetting
{
    public class EventCategorySettingViewModel : ViewModelBase
    {
        /// <summary>
        /// Called once per edit or create, so each dialog gets a fresh detail view model.
        /// </summary>
        private readonly Func<EventCategoriesDetailViewModel> eventCategoriesDetailViewModelProvider;
        /// <summary>
        /// The bool is true at the edit call site and false at the create call site.
        /// </summary>
        private readonly Func<EventCategoriesDetailViewModel, bool, EventCategoryEditorDialogViewModel> eventCategoryEditorDialogViewModelProvider;
        private readonly IEventCategoryService eventCategoryService;
        private readonly IEventCategoryCacheService eventCategoryCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;

        /// <summary>
        /// Token source for the create request in flight; it is replaced on each create and
        /// cancelled and disposed on unload.
        /// </summary>
        private CancellationTokenSource cts;
        /// <summary>
        /// Distinct ids from SetConfiguration; it starts empty, so until configured no category
        /// matches and creation is disabled.
        /// </summary>
        private List<ServerId> selectedServerIds;
        /// <summary>
        /// Id of a category created here that may not be in the cache yet; UpdateEventCategoryList
        /// selects it once it appears and then clears it.
        /// </summary>
        private string newEventCategoryId;

        public EventCategorySettingViewModel(Func<EventCategoriesDetailViewModel> eventCategoriesDetailViewModelProvider, Func<EventCategoriesDetailViewModel, bool, EventCategoryEditorDialogViewModel> eventCategoryEditorDialogViewModelProvider, IEventCategoryService eventCategoryService, IEventCategoryCacheService eventCategoryCacheService, IServerInformationService serverInformationService, IDispatcherService dispatcherService, IViewService viewService)
        {
            this.eventCategoriesDetailViewModelProvider = eventCategoriesDetailViewModelProvider;
            this.eventCategoryEditorDialogViewModelProvider = eventCategoryEditorDialogViewModelProvider;
            this.serverInformationService = serverInformationService;
            this.eventCategoryService = eventCategoryService;
            this.eventCategoryCacheService = eventCategoryCacheService;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;

            EventCategories = new ConcurrentObservableCollection<EventCategoryModel>();

            this.selectedServerIds = new List<ServerId>();

            EditEventCategoryCommand = new RelayCommand(EditEventCategory, CanEditCategory);
            NewEventCategoryCommand = new RelayCommandAsync(CreateEventCategoryAsync, CanCreateCategory);

            // The selection starts at the placeholder rather than at null.
            SelectedEventCategory = EventCategoryModel.Null;
        }

        public IConcurrentObservableCollection<EventCategoryModel> EventCategories { get => Get<IConcurrentObservableCollection<EventCategoryModel>>(); private set => Set(value); }

        public EventCategoryModel SelectedEventCategory { get => Get<EventCategoryModel>(); set => Set(value); }

        public bool IsEnabled { get => Get<bool>(); set => Set(value); }

        public bool EventCategorySettingVisible { get => Get<bool>(); set => Set(value); }

        public bool IsLoading { get => Get<bool>(); set => Set(value); }

        public ICommand NewEventCategoryCommand { get; }
        public ICommand EditEventCategoryCommand { get; }

        public override void OnLoaded()
        {
            // Refreshes once on load to pick up cache changes made while unloaded, then subscribes
            // for later ones.
            UpdateEventCategoryList();
            eventCategoryCacheService.EventCategoriesChanged += OnEventCategoriesChanged;

            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Cancels a pending CreateAsync; nulling the field lets the next create skip the
            // disposed source through its null-conditional calls.
            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            eventCategoryCacheService.EventCategoriesChanged -= OnEventCategoriesChanged;
        }

        public void SetConfiguration(IReadOnlyList<ServerId> serverIds)
        {
            // Duplicates are dropped, e.g. [A, A] becomes [A], so CanCreateCategory sees exactly
            // one server.
            selectedServerIds = serverIds.Distinct().ToList();
            IsEnabled = selectedServerIds.Any();

            // Rebuilds on the calling thread and does not restore the selection, unlike
            // UpdateEventCategoryList.
            PopulateEventCategories();
        }

        public void SelectCommonEventCategory(IReadOnlyList<RecordActionModel> actionModels)
        {
            // Null actions are filtered out before the common category is computed.
            var selectedEventCategory = GetCommonEventCategory(actionModels.Where(a => a != null));

            if (selectedEventCategory == SelectedEventCategory)
            {
                return;
            }

            // The assignment is marshalled to the UI thread, where the bound view reads it.
            dispatcherService.DispatchOnUIThread(() => SelectedEventCategory = selectedEventCategory);
        }

        private void UpdateEventCategoryList()
        {
            // The whole refresh runs on the UI thread because it clears and refills the bound
            // collection and changes the selection.
            dispatcherService.DispatchOnUIThread(() =>
            {
                // Id and server are captured before the rebuild, because PopulateEventCategories
                // creates new model instances, so the old selection must be matched by value, not
                // by reference.
                var selectedEventCategoryId = SelectedEventCategory?.Id;
                var selectedServerId = SelectedEventCategory?.ServerId;

                PopulateEventCategories();

                // A just-created category takes priority over the previous selection; if it is not
                // in the list yet, the id is kept for the next change event.
                if (!string.IsNullOrEmpty(newEventCategoryId))
                {
                    var newEventCategory = EventCategories.FirstOrDefault(e => e.EventCategoryId == newEventCategoryId);
                    if (newEventCategory != null)
                    {
                        SelectedEventCategory = newEventCategory;
                        newEventCategoryId = null;
                        return;
                    }
                }

                if (selectedEventCategoryId == null)
                {
                    SelectedEventCategory = EventCategoryModel.Null;
                    return;
                }

                // Both Id and ServerId must match, so an equal Id on another server is not taken.
                var eventCategoryItem =
                    EventCategories
                        .FirstOrDefault(e => e.Id == selectedEventCategoryId &&
                                             e.ServerId == selectedServerId);

                // If the previous category is gone, for example deleted or its server deselected,
                // the placeholder is selected.
                SelectedEventCategory = eventCategoryItem ?? EventCategoryModel.Null;
            });
        }

        private void PopulateEventCategories()
        {
            if (selectedServerIds == null)
            {
                return;
            }

            // Cache entries are filtered to the selected servers and each one is converted by
            // ToModel into a new model.
            var allEventCategories = eventCategoryCacheService.EventCategories
                                          .Where(e => selectedServerIds.Contains(new ServerId(e.ServerId)))
                                          .ToList()
                                          .Convert(ToModel);

            var newAllEventCategories = UpdateDisplayNameForEventCategories(allEventCategories)
                                        .OrderBy(e => e.DisplayName)
                                        .ToList();
            // Appended after sorting so the placeholder always sits at the end.
            newAllEventCategories.Add(EventCategoryModel.Null);

            EventCategories.Clear();
            EventCategories.AddRange(newAllEventCategories);
        }

        private EventCategoryModel GetCommonEventCategory(IEnumerable<RecordActionModel> actionModels)
        {
            // Distinct ids, nulls included: actions with ids "3", "3" and null give ["3", null].
            var eventCategoryIds = actionModels?.Select(a => a?.EventCategoryId).Distinct().ToList();

            // Also true for an empty list, so no actions select the placeholder.
            if (eventCategoryIds.All(string.IsNullOrEmpty))
            {
                return EventCategoryModel.Null;
            }

            // Checked after the id test, so actions on several servers with no categories still
            // get the placeholder.
            if (actionModels.Select(r => r.ServerId).Distinct().Count() > 1)
            {
                return null; // no selection when multiple servers
            }
            
            // With ["3", null] the count is 2, so a mix of set and unset categories returns null
            // and clears the selection.
            if (eventCategoryIds.Count == 1)
            {
                // An id absent from the list, for example on an unselected server, falls back to
                // the placeholder.
                return EventCategories.FirstOrDefault(c => c.EventCategoryId == eventCategoryIds.First()) ?? EventCategoryModel.Null;
            }

            return null;
        }
        
        private bool CanEditCategory()
        {
            // A null selection also disables editing.
            return SelectedEventCategory?.Name != null;
        }

        private bool CanCreateCategory()
        {
            // Creation needs exactly one server, because the new category goes to the first
            // selected server.
            return this.selectedServerIds.Count() == 1;
        }

        private void EditEventCategory()
        {
            if (SelectedEventCategory?.Name == null)
            {
                return;
            }

            // Looks up the cached entry by server Guid and by the invariant string form of its
            // EventCategoryId, the same form ToModel produces.
            var selectedCategory = eventCategoryCacheService.EventCategories
                                                            .FirstOrDefault(e => e.ServerId == (Guid)SelectedEventCategory.ServerId && e.EventCategoryId.ToString(CultureInfo.InvariantCulture) == SelectedEventCategory.EventCategoryId);

            // Opens nothing if the category left the cache after the list was built.
            if (selectedCategory == null)
            {
                return;
            }

            IsLoading = true;
            try
            {
                var eventCategoriesDetail = eventCategoriesDetailViewModelProvider();
                var eventCategory = new List<EventCategoryViewModel> { new EventCategoryViewModel(selectedCategory) };
                eventCategoriesDetail.UpdateSelectedCategories(eventCategory);

                var dialogViewModel = eventCategoryEditorDialogViewModelProvider(eventCategoriesDetail, true);
                viewService.ShowDialog<EventCategoryEditorDialog>(this, dialogViewModel);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }

            IsLoading = false;
        }

        private async Task CreateEventCategoryAsync()
        {
            // Any earlier create is cancelled before its source is disposed and replaced.
            await (cts?.CancelAsync() ?? Task.CompletedTask);
            cts?.Dispose();
            cts = new CancellationTokenSource();

            // Captured so that a later replacement of cts does not change this call's token.
            var ct = cts.Token;

            IsLoading = true;

            // CanCreateCategory guarantees one server; on an empty list this would be the default
            // ServerId.
            var serverId = selectedServerIds.FirstOrDefault();
            try
            {
                var eventCategoriesDetail = eventCategoriesDetailViewModelProvider();

                var eventCategory = new List<EventCategoryViewModel> { new EventCategoryViewModel(Resources.EventCategoriesView_NewEventCategory, serverId) };
                eventCategoriesDetail.UpdateSelectedCategories(eventCategory);

                var dialogViewModel = eventCategoryEditorDialogViewModelProvider(eventCategoriesDetail, false);
                var result = viewService.ShowDialog<EventCategoryEditorDialog>(this, dialogViewModel);

                // The result is a nullable bool; only an explicit true creates the category, so
                // cancel or close does nothing.
                if (result == true)
                {
                    // The name is trimmed and the color is formatted with the invariant culture,
                    // or passed as null when there is no color.
                    var newCategory = await eventCategoryService.CreateAsync(serverId, eventCategoriesDetail.Name.Trim(), eventCategoriesDetail.KeepTime, eventCategoriesDetail.Color?.ToString(CultureInfo.InvariantCulture), ct);
                    // The category is not selected yet because it enters the list only when the
                    // cache raises EventCategoriesChanged and UpdateEventCategoryList handles it.
                    newEventCategoryId = newCategory.EventCategoryId.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }

            // Reached after success and after a logged error alike.
            IsLoading = false;
        }

        private IReadOnlyList<EventCategoryModel> UpdateDisplayNameForEventCategories(IReadOnlyList<EventCategoryModel> allEventCategories)
        {
            // Counts servers among the categories, not the selected servers: if two servers are
            // selected but only one has categories, no suffix is added.
            var sites = allEventCategories.Select(x => x.ServerId).Distinct().ToList();
            foreach (var eventCategory in allEventCategories)
            {
                eventCategory.DisplayName = eventCategory.Name;
                if (sites.Count > 1)
                {
                    var server = serverInformationService.TryGetServerInformation(eventCategory.ServerId);
                    // "Door" on a server named "North" becomes "Door (North)"; an unknown server
                    // gives "Door ()", since a null name concatenates as empty.
                    eventCategory.DisplayName = eventCategory.DisplayName + " (" + server?.Name + ")";
                }
            }

            // A new list holding the same model instances, whose display names were just set.
            return new List<EventCategoryModel>(allEventCategories);
        }

        private void OnEventCategoriesChanged(object sender, EventCategoryEventArgs e)
        {
            // May run on the raising thread; UpdateEventCategoryList moves the work to the UI
            // thread.
            UpdateEventCategoryList();
        }

        private static EventCategoryModel ToModel(EventCategoryDto eventCategoryDto)
        {
            // EventCategoryId becomes an invariant string, the form later compared with the cache
            // in EditEventCategory and with newEventCategoryId.
            return new EventCategoryModel(eventCategoryDto.Id, new ServerId(eventCategoryDto.ServerId))
            {
                EventCategoryId = eventCategoryDto.EventCategoryId.ToString(CultureInfo.InvariantCulture),
                Name = eventCategoryDto.Name,
                Color = eventCategoryDto.Color
            };
        }
    }
}
