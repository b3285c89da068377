/*
 * Adds an edit-event context menu item to the playback timeline and runs the edit flow behind it.
 * The item appears only while the cached event categories give the user assign or unassign rights.
 * Register subscribes to cache changes and sets the visibility at once, and Unregister detaches.
 * Running the command opens a modal dialog for the chosen event. On OK it sends the new category
 * list to recordedEventFacade and refreshes the timeline pages. A non-fatal failure is logged and
 * shown in a message box. This module adds no icons or filter types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cache.EventCategory;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.TimeLine;
using Client.Properties;
using Client.Views.Tab.Playback.Event.Private;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.VideoSourceHandling.Events;

namespace Client.Views.Tab.Playback.Event
{
    public class EditEventTimelineModule : ViewModelBase, IEditEventTimelineModule
    {
        /// <summary>
        /// Factory that builds a fresh dialog view model from the parameters of each edited event.
        /// </summary>
        private readonly Func<EditEventDialogParameters, IEditEventDialogViewModel> editEventDialogProvider;
        private readonly IViewService viewService;
        private readonly IEventCategoryCacheService eventCategoryCacheService;
        private readonly IRecordedEventFacade recordedEventFacade;
        /// <summary>
        /// One instance is reused throughout, so the Contains and Remove checks in
        /// RefreshMenuItemVisibility find the same object that was added.
        /// </summary>
        private readonly MenuItemViewModel editEventMenuItem;

        public IConcurrentObservableCollection<MenuItemViewModel> MenuItems { get; } = new ConcurrentObservableCollection<MenuItemViewModel>();

        public IConcurrentObservableCollection<TimelineIcon> Icons { get; } = new ConcurrentObservableCollection<TimelineIcon>();
        public IDictionary<string, string> FilterTypes { get; } = new Dictionary<string, string>();

        public EditEventTimelineModule(IViewService viewService, Func<EditEventDialogParameters, IEditEventDialogViewModel> editEventDialogProvider, IRecordedEventFacade recordedEventFacade, IEventCategoryCacheService eventCategoryCacheService)
        {
            this.viewService = viewService;
            this.editEventDialogProvider = editEventDialogProvider;
            this.recordedEventFacade = recordedEventFacade;
            this.eventCategoryCacheService = eventCategoryCacheService;

            // The command is enabled only when CanEditEvent finds an event with a positive id.
            editEventMenuItem = new MenuItemViewModel(Resources.EditEventDialog_EditEvent, UserInteractionTelemetryResources.Edit, new RelayCommandAsync(EditEventAsync, CanEditEvent), null, null, "edit_event");
        }

        /// <summary>
        /// Set by the owning timeline. When it is null, a successful edit still saves but skips the
        /// refresh.
        /// </summary>
        public ITimelineViewModel TimelineViewModel { get; set; }

        /// <summary>
        /// Visibility is refreshed right after subscribing, so the menu is correct before any
        /// change event arrives.
        /// </summary>
        public void Register()
        {
            eventCategoryCacheService.EventCategoriesChanged += OnEventCategoriesChanged;

            RefreshMenuItemVisibility();
        }

        public void Unregister()
        {
            eventCategoryCacheService.EventCategoriesChanged -= OnEventCategoriesChanged;
        }

        private void OnEventCategoriesChanged(object sender, EventCategoryEventArgs e)
        {
            RefreshMenuItemVisibility();
        }

        private void RefreshMenuItemVisibility()
        {
            // A category with null privileges counts as having neither right. An empty cache gives
            // false and hides the item.
            var showMenuItem = eventCategoryCacheService.EventCategories.Any(ec => (ec.UserPrivileges?.HasUnassign ?? false) || (ec.UserPrivileges?.HasAssign ?? false));

            // The Contains checks make repeated refreshes idempotent: the item is never added
            // twice, and it is only removed when present.
            if (showMenuItem && !MenuItems.Contains(editEventMenuItem))
            {
                MenuItems.Add(editEventMenuItem);
            }
            else if (!showMenuItem && MenuItems.Contains(editEventMenuItem))
            {
                MenuItems.Remove(editEventMenuItem);
            }
        }

        private async Task EditEventAsync(object model)
        {
            // The parameter may be a list of selected timeline items, where the first EventModel
            // wins, or a single EventModel. Anything else yields null.
            var eventModel = (model as IList<object>)?.OfType<EventModel>().FirstOrDefault() ?? model as EventModel;

            if (eventModel == null)
            {
                return;
            }

            var editEventDialogViewModel = editEventDialogProvider(new EditEventDialogParameters(eventModel));

            var result = viewService.ShowDialog<EditEventDialog>(this, editEventDialogViewModel);

            // A false result and a null result (dialog closed without a choice) both abort without
            // saving.
            if (result != true)
            {
                return;
            }

            try
            {
                // Sends the complete assigned set as category ids, not only the additions and
                // removals. The server id is cast to Guid to build the event key.
                await recordedEventFacade.UpdateEventCategoriesAsync(new IdDto((Guid)eventModel.Camera.ServerId, eventModel.Id), editEventDialogViewModel.GetAssignedEventCategories().Convert(e => e.EventCategoryId), CancellationToken.None);

                TimelineViewModel?.RefreshTimelinePages(true);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Error(ex);
                viewService.ShowMessageBox(this, Resources.EditEventDialog_Edit_Failed, Resources.EditEventDialog_EditEvent, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private bool CanEditEvent(object model)
        {
            var eventModel = (model as IList<object>)?.OfType<EventModel>().FirstOrDefault() ?? model as EventModel;

            // A null model gives a null comparison, which is false, so the command stays disabled.
            // Ids of zero or below disable it too.
            return eventModel?.Id > 0;
        }
    }
}
