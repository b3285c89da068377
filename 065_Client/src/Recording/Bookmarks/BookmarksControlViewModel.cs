/*
 * Backs the bookmarks pane. It exposes the service's bookmark collection through its default WPF
 * collection view, sorts that view by date or by title, filters it with free-text search, and
 * hands out the add, edit, remove and play commands. Loading refreshes the bookmarks, and while
 * loaded, expanding the pane refreshes them again; unloading unsubscribes from the expand events.
 * Date and title sorting exclude each other: choosing one sets the other's flag to null. Selection
 * arrives through a multiselect binding into SelectedItems, and playing uses only the first
 * selected bookmark.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Controls;
using Client.Properties;
using Client.Recording.Bookmarks.Private;
using Client.Recording.Bookmarks.Private.Commands;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Recording.Bookmarks
{
    /// <summary>
    /// ViewModel for recording bookmarks.
    /// </summary>
    internal class BookmarksControlViewModel : ViewModelBase
    {
        private readonly IBookmarksService bookmarksService;
        /// <summary>
        /// This is lazy, so the add command is created only when AddBookmarkCommand is first read.
        /// </summary>
        private readonly Lazy<IAddBookmarkCommand> addBookmarkCommand;
        private readonly IRemoveBookmarkCommand removeBookmarkCommand;
        private readonly IEditBookmarkCommand editBookmarkCommand;
        /// <summary>
        /// The view's multiselect binding fills this collection. It holds plain objects for that
        /// binding, and SelectedBookmarks casts them back to bookmark view models.
        /// </summary>
        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        private readonly IExpandablesService expandablesService;
        private readonly ICommand playBookmarkCommand;
        /// <summary>
        /// The sort flags have three states: true means ascending, false means descending, and null
        /// means that column is not the active sort. Dates start ascending and titles start
        /// inactive.
        /// </summary>
        private bool? isSortingDatesAscending = true;
        private bool? isSortingTitlesAscending;

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarksControlViewModel"/> class.
        /// </summary>
        /// <param name="bookmarksService">The bookmarks service.</param>
        /// <param name="addBookmarkCommand">The add bookmark command.</param>
        /// <param name="removeBookmarkCommand">The remove bookmark command.</param>
        /// <param name="editBookmarkCommand">The edit bookmark command.</param>
        /// <param name="expandablesService">The expandables service.</param>
        public BookmarksControlViewModel(
            IBookmarksService bookmarksService,
            Lazy<IAddBookmarkCommand> addBookmarkCommand,
            IRemoveBookmarkCommand removeBookmarkCommand,
            IEditBookmarkCommand editBookmarkCommand, 
            IExpandablesService expandablesService)
        {
            this.bookmarksService = bookmarksService;
            this.addBookmarkCommand = addBookmarkCommand;
            this.removeBookmarkCommand = removeBookmarkCommand;
            this.editBookmarkCommand = editBookmarkCommand;
            this.expandablesService = expandablesService;
            playBookmarkCommand = new RelayCommand(PlayBookmark);
            // The remove command's owner is fixed once here, while the add command's owner is set
            // again each time its property is read.
            this.removeBookmarkCommand.Owner = this;
        }

        /// <summary>
        /// Gets the bookmarks.
        /// </summary>
        public ReadOnlyObservableCollection<IBookmarkViewModel> Bookmarks => bookmarksService.Bookmarks;

        /// <summary>
        /// Gets a IEnumerable of the selected bookmarks.
        /// </summary>
        /// <value>
        /// The selected bookmarks.
        /// </value>
        public IEnumerable<IBookmarkViewModel> SelectedBookmarks => SelectedItems.Cast<IBookmarkViewModel>();

        /// <summary>
        /// Gets the selected items for multiselect binding
        /// </summary>
        public ObservableCollection<object> SelectedItems => selectedItems;

        /// <summary>
        /// Gets or sets bookmark ordering.
        /// </summary>
        public bool? IsSortingDatesAscending
        {
            get { return isSortingDatesAscending; }
            // The value is not stored directly. SortOnDates decides the new state and also clears
            // title sorting.
            set { SortOnDates(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sorting titles ascending.
        /// </summary>
        /// <value><c>true</c> if [is sorting titles ascending]; otherwise, <c>false</c>.</value>
        public bool? IsSortingTitlesAscending
        {
            get => isSortingTitlesAscending;
            // When titles are not the active sort, any incoming value is replaced with true, so
            // switching to title sorting starts ascending.
            set => SortOnTitles(isSortingTitlesAscending.HasValue ? value : true);
        }

        /// <summary>
        /// Gets the ICommand for add bookmark command.
        /// </summary>
        public ICommand AddBookmarkCommand
        {
            get
            {
                var bookmarkCommand = addBookmarkCommand.Value;
                // The add command gets this view model as owner on every read, so its dialog and
                // message boxes are parented here rather than to the main window.
                bookmarkCommand.Owner = this;
                return bookmarkCommand;
            }
        }

        /// <summary>
        /// Gets the ICommand for remove bookmark command.
        /// </summary>
        public ICommand RemoveBookmarkCommand => removeBookmarkCommand;

        /// <summary>
        /// Gets the ICommand for edit bookmark command.
        /// </summary>
        public ICommand EditBookmarkCommand => editBookmarkCommand;

        /// <summary>
        /// Gets the command for play bookmark command
        /// </summary>
        public ICommand PlayBookmarkCommand => playBookmarkCommand;

        /// <summary>
        /// Is modifier key pressed
        /// </summary>
        public bool IsModifierKeyPressed { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Search text filter
        /// </summary>
        public string SearchControlFilterText
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Refresh runs SearchControlFilter again on every bookmark. The filter was
                // attached to the same default view by SortOnDates.
                CollectionViewSource.GetDefaultView(Bookmarks).Refresh();
            }
        }

        /// <inheritdoc />
        public override async Task OnLoadedAsync()
        {
            // Bookmarks are refreshed before base loading runs. Failures are logged inside
            // RefreshBookmarksAsync, so they do not stop loading.
            await RefreshBookmarksAsync();
            await base.OnLoadedAsync();
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            // This subscription is paired with the removal in OnUnloaded, so an unloaded view
            // model stops refreshing on expand changes.
            expandablesService.ExpandedItemChanged += OnExpandedItemChanged;
            base.OnLoaded();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            expandablesService.ExpandedItemChanged -= OnExpandedItemChanged;
            base.OnUnloaded();
        }

        /// <summary>
        /// When the user expands the bookmarks pane, that triggers refreshing bookmarks.
        /// </summary>
        private void OnExpandedItemChanged(object sender, EventArgs e)
        {
            if (expandablesService.IsBookmarksExpanded)
            {
                // Event handlers cannot await, so the refresh runs detached and its faults go to
                // FailOnFaulted. Collapsing the pane triggers nothing.
                RefreshBookmarksAsync().FailOnFaulted();
            }
        }

        /// <summary>
        /// Loads all bookmarks.
        /// </summary>
        /// <returns>Task of void</returns>
        private async Task RefreshBookmarksAsync()
        {
            // Every refresh first resets to an ascending date sort and reattaches the filter, so a
            // title sort chosen earlier is dropped.
            SortOnDates(true);
            // Errors are logged and swallowed, so neither OnLoadedAsync nor the detached refresh
            // faults. IsNotFatal limits the last catch to non-fatal exceptions.
            try
            {
                await bookmarksService.RefreshBookmarksAsync();
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                Log.Error("Communication Exception occurred while refreshing bookmarks, {0}", e);
            }
            catch (OperationCanceledException e)
            {
                Log.Error("TaskCanceled Exception occurred while refreshing bookmarks, {0}", e);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error("Unknown exception occurred while refreshing bookmarks, {0}", e);
            }
        }

        /// <summary>
        /// This works out the new date direction. If dates were not the active sort, it starts
        /// ascending whatever was passed; a null argument while dates are active means descending;
        /// otherwise the argument is used. For example, state true with argument null gives
        /// descending, and state null with argument false gives ascending.
        /// </summary>
        private void SortOnDates(bool? isChecked)
        {
            if(!this.isSortingDatesAscending.HasValue)
            {
                this.isSortingDatesAscending = true;
            }
            else if (!isChecked.HasValue)
            {
                this.isSortingDatesAscending = false;
            }
            else
            {
                this.isSortingDatesAscending = isChecked.Value;
            }
            // Date and title sorts exclude each other, so the title flag is cleared.
            this.isSortingTitlesAscending = null;

            ListSortDirection direction = this.isSortingDatesAscending.Value
                ? ListSortDirection.Ascending
                : ListSortDirection.Descending;

            var collectionView = CollectionViewSource.GetDefaultView(Bookmarks);
            // Clearing first leaves exactly one sort key on the shared default view.
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription(nameof(IBookmarkViewModel.LocalDateTime), direction));

            // Within this class the filter is attached only here, which is why
            // RefreshBookmarksAsync calls SortOnDates first.
            collectionView.Filter = SearchControlFilter;

            // Change notifications are raised for all properties, so both sort toggles show their
            // new states.
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// This mirrors SortOnDates for titles: an inactive title sort becomes ascending, a null
        /// argument means descending, otherwise the argument is used, and date sorting is cleared.
        /// Only the sort descriptions are replaced, so an attached filter stays in place.
        /// </summary>
        private void SortOnTitles(bool? isChecked)
        {
            if (!isSortingTitlesAscending.HasValue)
            {
                isSortingTitlesAscending = true;
            }
            else if (!isChecked.HasValue)
            {
                isSortingTitlesAscending = false;
            }
            else
            {
                isSortingTitlesAscending = isChecked.Value;
            }
            isSortingDatesAscending = null;

            ListSortDirection direction = isSortingTitlesAscending.Value
                                              ? ListSortDirection.Ascending
                                              : ListSortDirection.Descending;

            var collectionView = CollectionViewSource.GetDefaultView(Bookmarks);
            collectionView.SortDescriptions.Clear();
            // The sort uses the literal property name "Title", while the date sort takes its name
            // from nameof.
            collectionView.SortDescriptions.Add(new SortDescription("Title", direction));
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Items that are not bookmarks always pass. A bookmark passes when FreeTextSearch matches
        /// the filter text against its local date and time (the invariant "g" pattern,
        /// month/day/year then 24-hour time), camera name, description and title.
        /// </summary>
        private bool SearchControlFilter(object obj)
        {
            if (!(obj is IBookmarkViewModel recording))
            {
                return true;
            }

            return SearchControl.FreeTextSearch(
                SearchControlFilterText,
                new[]
                {
                    recording.LocalDateTime.ToString("g", CultureInfo.InvariantCulture),
                    recording.CameraName,
                    recording.Description,
                    recording.Title
                });
        }

        private void PlayBookmark()
        {
            // With several bookmarks selected only the first is played, and an empty selection
            // does nothing.
            var bookmark = SelectedBookmarks.FirstOrDefault();
            if (bookmark == null)
            {
                return;
            }

            //can't playback with modifier key pressed, i.e. ctrl, shift
            if (IsModifierKeyPressed)
            {
                return;
            }

            // Playback is delegated to the bookmark's own command, with no parameter.
            bookmark.PlayBookmarkCommand.Execute(null);
        }
    }
}
