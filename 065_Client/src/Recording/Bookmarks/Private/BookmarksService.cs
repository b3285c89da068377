/*
 * Owns the single list of bookmark rows for the currently selected server and keeps it current. A
 * full reload runs when the selection changes to a connected server or when the selected server
 * comes online. The reload checks the recorded-video permission, clears the list, fetches from the
 * facade and builds one row per bookmark, under an AsyncLock so overlapping reloads can't
 * interleave their Clear and Add steps. BookmarksChanged messages for the selected server are
 * applied on the UI thread as adds, in-place updates or deletions. Add and update calls run inside
 * a progress dialog and show a message box when the server reports the change wasn't made; removal
 * instead returns a flag for the caller to report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Recording.FrameGrabber;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Recording.Bookmarks.Private
{
    [SingleInstance]
    internal class BookmarksService : IBookmarksService
    {
        private readonly IBookmarkFacade bookmarkFacade;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        /// <summary>
        /// Builds one row per DTO, both on full reloads and for Add messages.
        /// </summary>
        private readonly Func<BookmarkDto, IBookmarkViewModel> bookmarkViewModelProvider;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IServerInformationService serverInformationService;

        private readonly IDispatcherService dispatcherService;
        private readonly Client.Configuration.Server.UserPermission.IUserPermissionService userPermissionService;
        private readonly ICommandManagerService commandManagerService;

        /// <summary>
        /// Only this class changes the list. Callers see it through the read-only Bookmarks
        /// wrapper, which follows its change notifications.
        /// </summary>
        private readonly ObservableCollection<IBookmarkViewModel> bookmarks;
        /// <summary>
        /// Held across the whole clear-fetch-fill sequence, so a second refresh waits for the first
        /// instead of mixing its rows in.
        /// </summary>
        private readonly AsyncLock refreshBookmarksAsync;

        public BookmarksService(
            IBookmarkFacade bookmarkFacade,
            IViewService viewService,
            IProgressService progressService,
            Func<BookmarkDto, IBookmarkViewModel> bookmarkViewModelProvider,
            IServerSelectionService serverSelectionService,
            IServerInformationService serverInformationService,
            IEventMessenger eventMessenger,
            IDispatcherService dispatcherService, 
            Client.Configuration.Server.UserPermission.IUserPermissionService userPermissionService, 
            ICommandManagerService commandManagerService)
        {
            this.bookmarkFacade = bookmarkFacade;
            this.viewService = viewService;
            this.progressService = progressService;
            this.bookmarkViewModelProvider = bookmarkViewModelProvider;
            this.serverSelectionService = serverSelectionService;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
            this.userPermissionService = userPermissionService;
            this.commandManagerService = commandManagerService;
            this.bookmarks = new ObservableCollection<IBookmarkViewModel>();
            this.Bookmarks = new ReadOnlyObservableCollection<IBookmarkViewModel>(this.bookmarks);
            // The service is a single instance, so these handlers are attached once for its
            // lifetime.
            this.serverSelectionService.SelectedServerChanged += this.OnSelectedServerChanged;
            this.serverInformationService.ServerConnectionStateChanged += OnServerConnectionStateChanged;
            eventMessenger.Subscribe<BookmarksChangedEventArgs>(this.OnBookmarksChanged);
            this.refreshBookmarksAsync = new AsyncLock();
        }

        public ReadOnlyObservableCollection<IBookmarkViewModel> Bookmarks { get; private set; }

        /// <summary>
        /// Empties the list and returns when the user lacks recorded-video permission, so no
        /// list left from a previous server stays in view.
        /// </summary>
        public async Task RefreshBookmarksAsync()
        {
            // The server is captured before any await, so the result can be checked against the
            // selection after the fetch.
            ServerId serverId = this.serverSelectionService.SelectedServerId;
            var canAccessRecordedVideo = await userPermissionService.CanAccessRecordedVideoAsync(serverId);
            if (!canAccessRecordedVideo)
            {
                Log.Info("User lack permission to view bookmarks.");
                // Clearing takes the lock too, so it can't run in the middle of another refresh's
                // fill.
                using (await this.refreshBookmarksAsync.LockAsync(CancellationToken.None))
                {
                    this.bookmarks.Clear();
                }
                return;
            }

            using (await this.refreshBookmarksAsync.LockAsync(CancellationToken.None))
            {
                // The list is emptied before the fetch, so it shows no rows while the request runs
                // and stays empty after a failure.
                this.bookmarks.Clear();
                try
                {
                    IEnumerable<BookmarkDto> bookmarks = await this.bookmarkFacade.GetBookmarksAsync((ServerIdDto)serverId, CancellationToken.None);
                    // If the user picked another server while the fetch ran, these results are
                    // dropped, and the list stays empty for that server's own refresh to fill.
                    if (serverId != this.serverSelectionService.SelectedServerId)
                    {
                        return;
                    }

                    foreach (BookmarkDto bookmark in bookmarks)
                    {
                        this.bookmarks.Add(this.bookmarkViewModelProvider(bookmark));
                    }
                }
                catch (CommunicationException exception)
                {
                    // Only communication failures are absorbed here, leaving the list empty. Any
                    // other exception leaves through the lock and reaches the callers' handlers.
                    Log.Warn("Failed to get bookmarks. {0}", exception);
                }
            }
        }

        public async Task AddBookmarkAsync(IViewModelBase host, BookmarkDto bookmark)
        {
            // The lambda runs under the progress dialog with its cancellation token, and
            // Bookmark_Add_Failed is registered as the error text for exceptions it throws.
            var result = await this.progressService.ShowProgressAsync(
                host,                
                async (IProgressViewModel model, CancellationToken ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Add;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Add_Failed);

                    return await this.bookmarkFacade.AddBookmarkAsync(bookmark, ct);
                });
            // A null result skips the message box. Only a non-null result whose IsBookmarkAdded is
            // false shows it.
            if (result != null && !result.IsBookmarkAdded)
            {
                this.viewService.ShowMessageBox(host, Resources.Bookmark_Add_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public async Task UpdateBookmarkAsync(IViewModelBase host, BookmarkDto bookmark)
        {
            var result = await this.progressService.ShowProgressAsync(
                host,
                async (IProgressViewModel model, CancellationToken ct) =>
                {
                    model.Title = Resources.Bookmark_Title;
                    model.Message = Resources.Bookmark_Update;
                    model.AddErrorMessage<Exception>(Resources.Bookmark_Update_Failed);

                    // The update is addressed to the selected server's id, not to
                    // bookmark.ServerId.
                    return await this.bookmarkFacade.UpdateBookmarkAsync((ServerIdDto)this.serverSelectionService.SelectedServerId, bookmark, ct);
                });
            // The same rule as for add applies: a null result shows nothing, and IsBookmarkUpdated
            // false shows the failure box.
            if (result != null && !result.IsBookmarkUpdated)
            {
                this.viewService.ShowMessageBox(host, Resources.Bookmark_Update_Failed, Resources.Bookmark_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The rows are not removed here; they disappear when a Delete BookmarksChanged message for
        /// the selected server arrives. The result is true on success and false for communication
        /// or other non-fatal failures, which are logged, while fatal exceptions propagate.
        /// </summary>
        public async Task<bool> RemoveBookmarksAsync(IEnumerable<IdDto> bookmarkIds)
        {
            var cts = new CancellationTokenSource();

            try
            {
                await bookmarkFacade.RemoveBookmarksAsync(bookmarkIds, cts.Token);

                return true;
            }
            catch (CommunicationException exc)
            {
                Log.Warn("Failed to remove bookmarks. {0}", exc);
                return false;
            }
            catch (Exception exc) when (exc.IsNotFatal())
            {
                // Cancels the token passed to the facade before logging. With
                // throwOnFirstException false, all registered callbacks run and any of their
                // exceptions are gathered into one AggregateException instead of stopping at the
                // first.
                cts.Cancel(throwOnFirstException: false);
                Log.Warn("Failed to remove bookmarks: {0}", exc);
                return false;
            }
        }

        private void OnBookmarksChanged(BookmarksChangedEventArgs e)
        {
            // Messages for any server other than the selected one are dropped, since the list only
            // holds that server's bookmarks.
            if ((ServerId)e.ServerId != serverSelectionService.SelectedServerId)
            {
                return;
            }
            // Changes to the observable collection are marshalled to the UI thread. The dispatch
            // task isn't awaited, so this handler returns at once.
            dispatcherService.DispatchOnUIThreadAsync(() =>
            {
                // Modification values other than these three fall through and change nothing.
                switch (e.Modification)
                {
                    case ModificationType.Add:
                        this.AddBookmarks(e.ElementsToAddOrUpdate);
                        break;
                    case ModificationType.Update:
                        this.UpdateBookmarks(e.ElementsToAddOrUpdate);
                        break;
                    case ModificationType.Delete:
                        this.DeleteBookmarks(e.ElementsToDelete);
                        break;
                }
            });
        }

        private void DeleteBookmarks(IList<int> elementsToDelete)
        {
            // The matches are evaluated first, so the loop doesn't remove items from the
            // collection the query is still reading. Ids with no matching row are ignored.
            var bookmarksToRemove = bookmarks.Where(b => elementsToDelete.Contains(b.Id)).Evaluate();
            foreach (var bookmark in bookmarksToRemove)
            {
                this.bookmarks.Remove(bookmark);
            }

            // Edit and Remove tie CanExecuteChanged to RequerySuggested, so this call makes them
            // re-check whether any selected row remains.
            commandManagerService.InvalidateRequerySuggested();
        }

        private void UpdateBookmarks(IList<BookmarkDto> elementsToAddOrUpdate)
        {
            // Rows whose Id appears in the message are updated in place, keeping their selection
            // and thumbnail. DTOs for ids not in the list are ignored, and if the message holds an
            // id twice, the first DTO wins.
            var bookmarksToUpdate = bookmarks.Where(b => elementsToAddOrUpdate.Contains(dto => b.Id == dto.Id));
            foreach (var bookmark in bookmarksToUpdate)
            {
                bookmark.UpdateBookmarkData(elementsToAddOrUpdate.FirstOrDefault(dto => dto.Id == bookmark.Id));
            }
        }

        private void AddBookmarks(IEnumerable<BookmarkDto> elementsToAddOrUpdate)
        {
            // Each DTO becomes a new row appended at the end, with no check for an existing row
            // with the same Id.
            foreach (var bookmarkDto in elementsToAddOrUpdate)
            {
                this.bookmarks.Add(this.bookmarkViewModelProvider(bookmarkDto));
            }
        }

        private void OnSelectedServerChanged(object sender, SelectedServerChangedEventArgs e)
        {
            OnSelectedServerChangedAsync(e).FailOnFaulted();
        }

        private async Task OnSelectedServerChangedAsync(SelectedServerChangedEventArgs e)
        {
            try
            {
                // When the new server isn't connected, the list is left as it is until
                // OnServerConnectionStateChanged reloads it once that server comes online.
                if (this.serverInformationService.IsConnected(e.NewServerId))
                {
                    await RefreshBookmarksAsync();
                }
            }
            catch (CommunicationException exception)
            {                
                Log.Error("Communication Exception occurred while refreshing bookmarks, {0}", exception);
            }
            catch (OperationCanceledException ex)
            {                
                Log.Error("TaskCanceled Exception occurred while refreshing bookmarks, {0}", ex);
            }
            catch (Exception exc) when (exc.IsNotFatal())
            {                
                Log.Error("Unknown exception occurred while refreshing bookmarks, {0}", exc);
            }
        }

        private void OnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            OnServerConnectionStateChangedAsync(e).FailOnFaulted();
        }

        private async Task OnServerConnectionStateChangedAsync(ServerConnectionStateChangedEventArgs e)
        {
            var state = e.CurrentState;
            // Reloads only when the selected server changes to Online; other servers and other
            // states are ignored.
            if (e.ServerId == this.serverSelectionService.SelectedServerId && state == ServerConnectionState.Online)
            {
                try
                {
                    await RefreshBookmarksAsync();
                }
                catch (CommunicationException exception)
                {
                    Log.Error("Communication Exception occurred while refreshing bookmarks, {0}", exception);
                }
                catch (OperationCanceledException ex)
                {
                    Log.Error("TaskCanceled Exception occurred while refreshing bookmarks, {0}", ex);
                }
                catch (Exception exc) when (exc.IsNotFatal())
                {
                    Log.Error("Unknown exception occurred while refreshing bookmarks, {0}", exc);
                }
            }
        }
    }
}
