/*
 * Backs the edit-event dialog. It shows read-only event details and lets the user move categories
 * between an unassigned list and an assigned list. A separate copy of the initial assignments
 * drives change detection, so OK is enabled only when the assigned set really differs.
 * OnLoadedAsync fetches every category of the event's server and lists the ones the user may
 * assign that are not yet assigned. After OK, the caller reads the result through
 * GetAssignedEventCategories.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.Bookmark;
using Client.Common.Cache.Permission;
using Client.Configuration.EventCategories;

namespace Client.Views.Tab.Playback.Event.Private
{
    class EditEventDialogViewModel : DialogViewModelBase, IEditEventDialogViewModel
    {
        private readonly IEventCategoryService eventCategoryService;
        private readonly ServerId serverId;
        private readonly IUserPermissionsCacheService userPermissionsCacheService;

        internal EditEventDialogViewModel(EditEventDialogParameters parameters, IEventCategoryService eventCategoryService, IUserPermissionsCacheService userPermissionsCacheService)
        {
            this.eventCategoryService = eventCategoryService;
            this.userPermissionsCacheService = userPermissionsCacheService;
            UnassignedEventCategories = new ConcurrentObservableCollection<EventCategoryViewModel>();
            AssignedEventCategories = new ConcurrentObservableCollection<EventCategoryViewModel>();
            // Kept as a separate list so that later edits to AssignedEventCategories leave the
            // original assignment intact for comparison.
            InitialAssignedEventCategories = new List<EventCategoryViewModel>();
            CameraName = parameters.CameraName;
            StartTime = parameters.StartTime;
            EventTypeName = parameters.EventTypeName;
            FillBrush = parameters.FillBrush;
            CoordinatesOn = parameters.CoordinatesOn;
            CoordinatesOff = parameters.CoordinatesOff;
            Description = parameters.Description;
            serverId = parameters.ServerId;
            AssignedEventCategories.AddRange(parameters.AssignedEventCategories);
            InitialAssignedEventCategories.AddRange(parameters.AssignedEventCategories);
            // Moves the selected category from the unassigned list to the assigned list. It can
            // run only while something is selected.
            AddCategoriesToEventCommand = new RelayCommand(() =>
            {
                AssignedEventCategories.Add(SelectedUnassignedEventCategory);
                UnassignedEventCategories.Remove(SelectedUnassignedEventCategory);
            }, () => SelectedUnassignedEventCategory is not null);
            // Moves the selected assigned category back to the unassigned list. The command checks
            // only for a selection, while CanRemoveCategoriesFromEvent applies the unassign right.
            RemoveCategoriesFromEventCommand = new RelayCommand(() =>
            {
                UnassignedEventCategories.Add(SelectedAssignedEventCategory);
                AssignedEventCategories.Remove(SelectedAssignedEventCategory);
            }, () => SelectedAssignedEventCategory is not null);
        }

        /// <summary>
        /// Re-evaluated whenever SelectedAssignedEventCategory changes, because its setter raises a
        /// change notice for this property.
        /// </summary>
        public bool CanRemoveCategoriesFromEvent => CanRemove();

        public string CameraName { get; }
        public DateTime StartTime { get; }
        public string EventTypeName { get; }
        public Brush FillBrush { get; }
        public string CoordinatesOn { get; }
        public string CoordinatesOff { get; }
        public string Description { get; }

        public ICommand AddCategoriesToEventCommand { get; }
        public ICommand RemoveCategoriesFromEventCommand { get; }

        public bool HasUnassignedEventCategories
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IConcurrentObservableCollection<EventCategoryViewModel> UnassignedEventCategories
        {
            get => Get<IConcurrentObservableCollection<EventCategoryViewModel>>();
            set => Set(value);
        }

        public EventCategoryViewModel SelectedUnassignedEventCategory
        {
            get => Get<EventCategoryViewModel>();
            set => Set(value);
        }


        public IConcurrentObservableCollection<EventCategoryViewModel> AssignedEventCategories
        {
            get => Get<IConcurrentObservableCollection<EventCategoryViewModel>>();
            set => Set(value);
        }

        public List<EventCategoryViewModel> InitialAssignedEventCategories
        {
            get => Get<List<EventCategoryViewModel>>();
            set => Set(value);
        }

        public EventCategoryViewModel SelectedAssignedEventCategory
        {
            get => Get<EventCategoryViewModel>();
            set
            {
                Set(value);

                OnPropertyChanged(nameof(CanRemoveCategoriesFromEvent));
            }
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Subscribed before loading, so changes made by the load can update
            // HasUnassignedEventCategories.
            UnassignedEventCategories.CollectionChanged += OnUnassignedCategoriesCollectionChanged;

            await LoadEventCategoriesAsync();
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();

            UnassignedEventCategories.CollectionChanged -= OnUnassignedCategoriesCollectionChanged;
        }

        public IReadOnlyList<EventCategoryViewModel> GetAssignedEventCategories()
        {
            // Returns a copy, so later changes to the observable collection do not alter the
            // caller's list.
            return AssignedEventCategories.ToList().ToReadOnly();
        }

        protected override bool OnOkCanExecute(object parameter)
        {
            return HasChanges();
        }

        private async Task LoadEventCategoriesAsync()
        {
            var allEventCategories = await eventCategoryService.GetAllAsync(serverId, CancellationToken.None);

            // Only categories the user may assign can be offered. For example, all = {A
            // assignable, B assignable, C not}, with A assigned, leaves {B}.
            var unassignedEventCategories = allEventCategories.Where(c => c.HasAssign).ToList();

            // Matching is by EventCategoryId, so it works even though the assigned view models are
            // different instances from the fetched categories.
            foreach (var category in AssignedEventCategories.Select(assignedEventCategory => unassignedEventCategories.FirstOrDefault(c => c.EventCategoryId == assignedEventCategory.EventCategoryId)).Where(category => category != null))
            {
                unassignedEventCategories.Remove(category);
            }

            UnassignedEventCategories.AddRange(unassignedEventCategories);
        }

        private void OnUnassignedCategoriesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            HasUnassignedEventCategories = UnassignedEventCategories.Any();
        }

        private bool HasChanges()
        {
            // Both lists are sorted by KeepTime descending and then Name, and compared element by
            // element with the type's default equality. Removing A and adding it back restores the
            // original sequence and reports no change.
            return !AssignedEventCategories.OrderByDescending(a => a.KeepTime).ThenBy(a => a.Name)
                    .SequenceEqual(InitialAssignedEventCategories.OrderByDescending(a => a.KeepTime)
                        .ThenBy(a => a.Name));
        }

        private bool CanRemove()
        {
            // A category that was assigned when the dialog opened needs the unassign right to be
            // removed. One added during this session can always be removed. A null selection is
            // not in the initial list and so yields true.
            return InitialAssignedEventCategories.Contains(SelectedAssignedEventCategory)
                ? SelectedAssignedEventCategory?.HasUnassign ?? false
                : true;
        }
    }
}
