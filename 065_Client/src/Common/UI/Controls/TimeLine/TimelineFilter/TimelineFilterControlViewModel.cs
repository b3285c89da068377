/*
 * Backs the timeline's event filter popup. It builds one check-box item per module type, event
 * type and event category, and mirrors their checked state against the persisted TimelineFilter
 * setting, which stores the keys of filters that are switched off. Each user action edits that
 * setting and then calls UpdateFilterStates, which recomputes IsChecked, HasFilter and the
 * tri-state AllFilter from it. OnLoaded and OnUnloaded pair up the subscriptions to setting
 * changes and category cache changes. The item list is rebuilt when module types are set, when
 * categories change and when the view loads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.EventCategory;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Views.Tab.Playback.Settings;
using WindowsClientApi.Services.EventCategories;

namespace Client.Common.UI.Controls.TimeLine.TimelineFilter
{
    internal class TimelineFilterControlViewModel : ViewModelBase, ITimelineFilterControlViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IRecordingUserSettings recordingUserSettings;
        private readonly IEventTypeCacheService eventTypeCacheService;
        private readonly IEventCategoryCacheService eventCategoryCacheService;
        /// <summary>
        /// The multi-selection in the list; ChangeIsChecked applies one toggle to all of these
        /// items at once.
        /// </summary>
        private readonly ObservableCollection<TimelineFilterViewModel> selectedFilterTypes = new ObservableCollection<TimelineFilterViewModel>();

        public TimelineFilterControlViewModel(IDispatcherService dispatcherService, IRecordingUserSettings recordingUserSettings, IEventTypeCacheService eventTypeCacheService, IEventCategoryCacheService eventCategoryCacheService)
        {
            this.dispatcherService = dispatcherService;
            this.recordingUserSettings = recordingUserSettings;
            this.eventTypeCacheService = eventTypeCacheService;
            this.eventCategoryCacheService = eventCategoryCacheService;

            FilterTypes = new ConcurrentObservableCollection<TimelineFilterViewModel>();

            ChangeCommand = new RelayCommand(obj => ChangeIsChecked(obj as TimelineFilterViewModel));
            ToggleAllCommand = new RelayCommand(obj => ToggleAll());
        }

        public System.Windows.Input.ICommand ToggleAllCommand { get; }

        public System.Windows.Input.ICommand ChangeCommand { get; }

        public ConcurrentObservableCollection<TimelineFilterViewModel> FilterTypes
        {
            get { return this.Get<ConcurrentObservableCollection<TimelineFilterViewModel>>(); }
            set { this.Set<ConcurrentObservableCollection<TimelineFilterViewModel>>(value); }
        }

        public ObservableCollection<TimelineFilterViewModel> SelectedFilterTypes
        {
            get
            { return selectedFilterTypes; }
        }

        public bool HasFilter
        {
            get { return this.Get<bool>(); }
            set { this.Set<bool>(value); }
        }

        public bool? AllFilter
        {
            get { return this.Get<bool?>(); }
            set { this.Set<bool?>(value); }
        }

        public bool IsPopupOpen
        {
            get { return this.Get<bool>(); }
            set { this.Set<bool>(value); }
        }

        /// <summary>
        /// Items supplied by the host, placed first in the list; null until SetModuleFilterTypes is
        /// called.
        /// </summary>
        private IReadOnlyList<TimelineFilterViewModel> moduleFilterTypes;

        public void SetModuleFilterTypes(IReadOnlyList<TimelineFilterViewModel> moduleTypes)
        {
            moduleFilterTypes = moduleTypes;
            UpdateFilterTypes();
        }
       
        public override void OnLoaded()
        {
            base.OnLoaded();
            recordingUserSettings.TimelineFilter.CollectionChanged += OnFilterChanged;
            eventCategoryCacheService.EventCategoriesChanged += OnEventCategoriesChanged;
            // Rebuild on load, since category changes are only observed while the view is loaded.
            UpdateFilterTypes();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            recordingUserSettings.TimelineFilter.CollectionChanged -= OnFilterChanged;
            eventCategoryCacheService.EventCategoriesChanged -= OnEventCategoriesChanged;
        }

        private void ToggleAll()
        {
            // When AllFilter is true, every missing key is added, so all filters become unchecked.
            // When it is false or indeterminate, the setting is cleared, so all filters become
            // checked.
            if (AllFilter.HasValue && AllFilter.Value)
            {
                foreach (var filterTypeViewModel in FilterTypes)
                {
                    if (!recordingUserSettings.TimelineFilter.Contains(filterTypeViewModel.FilterKey))
                    {
                        recordingUserSettings.TimelineFilter.Add(filterTypeViewModel.FilterKey);
                    }
                }
                UpdateFilterStates();
            }
            else
            {
                recordingUserSettings.TimelineFilter.Clear();
                UpdateFilterStates();
            }
        }

        private void ChangeIsChecked(TimelineFilterViewModel filterTypeViewModel)
        {
            // With no explicit item the first selected item is used; with neither, nothing
            // happens.
            var filterType = filterTypeViewModel ?? SelectedFilterTypes.FirstOrDefault();
            if (filterType == null)
            {
                return;
            }

            var changeToIsChecked = !filterType.IsChecked;

            CheckFilterType(changeToIsChecked, filterType);
            // Toggling an item that is part of the selection applies the same new state to every
            // selected item. ToList copies the selection before the loop.
            if (SelectedFilterTypes.Contains(filterType))
            {
                SelectedFilterTypes.ToList().ForEach(f => CheckFilterType(changeToIsChecked, f));
            }

            UpdateFilterStates();
        }

        private void OnEventCategoriesChanged(object sender, EventCategoryEventArgs e)
        {
            UpdateFilterTypes();
        }

        private void OnFilterChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateFilterStates();
        }

        private void UpdateFilterTypes()
        {
            var filterTypes = new List<TimelineFilterViewModel>();
            if (moduleFilterTypes!=null)
            {
                filterTypes.AddRange(moduleFilterTypes);
            }
            if (eventTypeCacheService.EventTypes?.Values != null)
            {
                // Distinct relies on TimelineFilterViewModel's own equality and is applied within
                // each source, not across module types, event types and categories.
                filterTypes.AddRange(eventTypeCacheService.EventTypes.Values.Select(eventType => new TimelineFilterViewModel(eventType)).Distinct());
            }
            if (eventCategoryCacheService.EventCategories != null)
            {
                filterTypes.AddRange(eventCategoryCacheService.EventCategories
                    .Select(eventCategory => new TimelineFilterViewModel(eventCategory))
                    .OrderBy(c => c.Title).Distinct());
            }
            // The old items are being replaced, so the selection is cleared rather than left
            // pointing at discarded objects.
            SelectedFilterTypes.Clear();
            FilterTypes.Clear();
            FilterTypes.AddRange(filterTypes);
            UpdateFilterStates();
        }

        private void UpdateFilterStates()
        {
            foreach (var typeViewModel in FilterTypes)
            {
                // A filter is checked exactly when its key is absent from the setting.
                typeViewModel.IsChecked = !recordingUserSettings.TimelineFilter.Contains(typeViewModel.FilterKey);
            }
            var all = FilterTypes.All(f => f.IsChecked);
            var any = FilterTypes.Any(f => f.IsChecked);
            HasFilter = !all;

            // AllFilter is true when every item is checked, null when some are, and false when
            // none are. With 3 items and 1 stored key, HasFilter is true and AllFilter is null. An
            // empty list counts as all checked.
            AllFilter = !all ? (any ? new bool?() : false) : true;
        }

        private void CheckFilterType(bool isChecked, TimelineFilterViewModel f)
        {
            // Checking removes the key, while unchecking adds it only if it is absent, so this
            // path never stores a duplicate key.
            if (isChecked)
            {
                recordingUserSettings.TimelineFilter.Remove(f.FilterKey);
            }
            else if (!recordingUserSettings.TimelineFilter.Contains(f.FilterKey))
            {
                recordingUserSettings.TimelineFilter.Add(f.FilterKey);
            }
        }
    }
}
