/*
 * Builds and maintains the views group of the navigation tree. Each server's view hierarchy from
 * the view cache is mirrored into tree items, and tree edits are turned into calls on the view
 * services. Start subscribes to cache flushes and refreshes every server's group; after that, each
 * flush refreshes only the server that was flushed. All tree changes go through the ChangeTree
 * callback, so nothing is refreshed while it is unset. Add, edit and remove go to the add/edit
 * view service. Drag-and-drop is checked in CanDrop and carried out by Drop through the view
 * facade, behind a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Cache.Views;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Services.Views.Layout;
using Client.Properties;

namespace Client.Views.Tab.Navigation.Private.Plugins
{
    internal class ViewNavigationGroupPlugin : IViewNavigationGroupPlugin, INavigationGroupPlugin
    {
        #region Fields
        private readonly IDispatcherService dispatcherService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IAddEditViewService addEditViewService;
        private readonly IViewFacade viewFacade;
        private readonly IProgressService progressService;
        private readonly IViewCacheService viewCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly Func<CameraModel, ICameraToolTipViewModel> toolTipProvider;
        /// <summary>
        /// Set for the length of one move in Drop. A move that finds it already set returns without
        /// doing anything.
        /// </summary>
        private bool isMoving;
        #endregion

        #region Lifecycle
        public ViewNavigationGroupPlugin(
            IDispatcherService dispatcherService,
            IGeneralUserSettings generalUserSettings,
            IAddEditViewService addEditViewService,
            IViewFacade viewFacade,
            IProgressService progressService,
            IViewCacheService viewCacheService,
            IServerInformationService serverInformationService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider)
        {
            this.dispatcherService = dispatcherService;
            this.generalUserSettings = generalUserSettings;
            this.addEditViewService = addEditViewService;
            this.viewFacade = viewFacade;
            this.progressService = progressService;
            this.viewCacheService = viewCacheService;
            this.serverInformationService = serverInformationService;
            this.toolTipProvider = toolTipProvider;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Handed to ItemHelper.CreateChild for every child this plugin creates.
        /// </summary>
        public string SortProperty { get; } = "LayoutItem.LayoutIndex";

        public Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }

        public string GroupName => Resources.ViewNavigation_Views;

        public string TelemetryName => "Views";

        public bool ForceServerRoot { get; set; }

        /// <summary>
        /// When set, only this server's views are shown; IsActive and the per-server Refresh both
        /// check it.
        /// </summary>
        public ServerId? FilterOnServerId { get; set; }
        #endregion

        #region Public methods
        public void Start()
        {
            viewCacheService.FlushPerformed += ViewCacheServiceOnFlushPerformed;
            Refresh();
        }

        public void Stop()
        {
            viewCacheService.FlushPerformed -= ViewCacheServiceOnFlushPerformed;
        }

        public bool IsActive(ServerId serverId)
        {
            // With no filter every server is active; with one, only the matching server is.
            return !FilterOnServerId.HasValue || FilterOnServerId == serverId;
        }

        public bool CanAdd<T>(NavigationItem parent) where T : ViewFrame
        {
            // The as-cast gives null when the parent is not a folder, and that null is what the
            // service receives.
            return addEditViewService.CanAddView<T>(parent.ViewFrame as FolderViewFrame);
        }

        public void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame
        {
            addEditViewService.OpenAddView<T>(owner, parent.ViewFrame as FolderViewFrame);
        }

        public bool CanRemove(IEnumerable<NavigationItem> items)
        {
            return addEditViewService.CanRemoveView(items.Select(i => i.LayoutItem));
        }

        public Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items)
        {
            return addEditViewService.RemoveViewAsync(owner, items.Select(i => i.LayoutItem).ToList());
        }

        public bool CanEdit(NavigationItem item)
        {
            return addEditViewService.CanEditView(item.LayoutItem);
        }

        public Task EditAsync(IViewModelBase owner, NavigationItem item)
        {
            return addEditViewService.EditViewAsync(owner, item.LayoutItem);
        }

        public bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items)
        {
            // A locked tree refuses every drop before any other check runs.
            if (generalUserSettings.IsTreeViewNavigationLocked)
            {
                return false;
            }

            var type = GetType();
            // GetType identifies this plugin. The parent and every dragged item must belong to
            // this group, every item must be on the parent's server, and the parent must be a
            // folder.
            if (parent.ViewFrame is not FolderViewFrame || parent.Owner != type || items.Any(i => i.Owner != type || i.ServerId != parent.ServerId))
            {
                return false;
            }

            foreach (var item in items)
            {
                // Each item needs move access and the parent needs edit access. The drop is also
                // refused when TryFindItem on a dragged item returns a match for the parent's
                // layout item.
                if (!item.ViewFrame.HasMoveAccess || !parent.ViewFrame.HasEditAccess || item.TryFindItem(parent.LayoutItem) != null)
                {
                    return false;
                }
            }

            return true;
        }

        public void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items)
        {
            // The move starts on the UI thread, where the progress dialog is shown. The server
            // call runs through Task.Run with the dialog's cancellation token.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                progressService.ShowProgressAsync(owner, (model, ct) =>
                {
                    model.Title = Resources.Views_New_GridViewFrameName;
                    model.Message = Resources.Views_MovingView;
                    model.AddErrorMessage<Exception>(Resources.Views_MoveView_Failed);

                    return Task.Run(async () =>
                    {
                        if (isMoving)
                        {
                            return;
                        }

                        try
                        {
                            isMoving = true;
                            // Items without a view frame appear as empty names in the log line.
                            var layoutItems = items.Select(item => item.LayoutItem).ToList();
                            var names = string.Join(" - ", layoutItems.Select(item => item.ViewFrame?.Name));
                            Log.Info($"Moving views: [{names}]" + $" to parent: [{parent.ViewFrame.Name}]" + $" to position [{index}]");

                            // Each dragged layout item becomes a DTO carrying its own server id,
                            // id, version, index and forced quality, plus its view frame's server
                            // id, id and converted view type. The target folder id and position
                            // are passed alongside.
                            var dtos = layoutItems
                                .Select(c => new FolderLayoutItemDto(
                                    (Guid)c.ServerId,
                                    c.Id,
                                    c.Version,
                                    (Guid)c.ViewFrame.ServerId,
                                    c.ViewFrame.Id.Value,
                                    c.LayoutIndex,
                                    c.ForcedQuality,
                                    ViewTypeConverter.Convert(c.ViewFrame)))
                                .ToList();

                            await viewFacade.MoveAsync(dtos, parent.ViewFrame.Id.Value, index, ct);
                        }
                        finally
                        {
                            // Cleared in finally so that a failed MoveAsync does not block later
                            // drops. The exception itself falls to the error message registered on
                            // the progress model.
                            isMoving = false;
                        }
                    }, ct);
                }).CrashOnFaulted();
            });
        }
        #endregion

        #region Private methods
        private void Refresh()
        {
            ChangeTree?.Invoke(changer =>
            {
                // Without a server information service, a warning is logged and the tree stays as
                // it was.
                if (serverInformationService == null)
                {
                    Log.Warn("Failed to refresh server views, could not fetch server IDs.");
                    return;
                }

                // All servers are refreshed inside the same single ChangeTree call.
                foreach (var serverId in serverInformationService.GetAllServerIds())
                {
                    Refresh(serverId, changer);
                }
            });
        }

        private void Refresh(ServerId serverId, NavigationTreeChanger changer)
        {
            // Same filter rule as IsActive; servers outside the filter are left untouched.
            if (FilterOnServerId.HasValue && FilterOnServerId != serverId)
            {
                return;
            }

            try
            {
                var serverRoot = viewCacheService?.GetServerRoot(serverId);
                // A server with no cached root loses its views group entirely. Otherwise the group
                // root is fetched or created, given the server root's id and version, and its
                // children are reconciled.
                if (serverRoot == null)
                {
                    changer?.RemoveGroupRoot(serverId, GroupName);
                }
                else
                {
                    var groupRoot = changer?.GetOrAddGroupRoot(serverId, GroupName);
                    // Stops when the changer is null or the group root has no layout item or view
                    // frame to update.
                    if (groupRoot?.LayoutItem?.ViewFrame == null)
                    {
                        return;
                    }

                    groupRoot.LayoutItem.ViewFrame.Id = serverRoot.Id;
                    groupRoot.LayoutItem.ViewFrame.Version = serverRoot.Version;
                    RefreshChildren(groupRoot, serverRoot);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                // An out-of-range failure is only logged at debug level and ends the refresh for
                // this server.
                Log.Debug(ex);
            }
        }

        /// <summary>
        /// Reconciles the tree children with the layout items in place rather than rebuilding them.
        /// For example, children [A,B] against layout items [A,C] match A, insert a new C at index
        /// 1 to give [A,C,B], then remove B, leaving [A,C].
        /// </summary>
        private void RefreshChildren(NavigationItem parent, ContainerViewFrame viewParent)
        {
            if (parent == null)
            {
                return;
            }

            Debug("RefreshChildren Start - Children:" + string.Join(",", parent.Children.Select(c => c.ViewFrame?.Name)));

            // Starts with every existing child. Matched children are taken out, and whatever
            // remains is removed after the loop.
            var toBeRemoved = parent.Children.ToList();
            var index = 0;
            foreach (var item in viewParent.LayoutItems)
            {
                // Layout items without a view frame are skipped and do not advance the insertion
                // index.
                if (item.ViewFrame == null)
                {
                    continue;
                }

                // Matches by Id when both sides have one, otherwise by the same layout item
                // reference.
                var child = parent.Children.FirstOrDefault(c =>
                    (c.LayoutItem.Id.HasValue && item.Id.HasValue && c.LayoutItem.Id == item.Id) || c.LayoutItem == item);

                if (child == null)
                {
                    child = ItemHelper.CreateChild(
                        item,
                        parent,
                        SortProperty,
                        l => true,
                        item.ViewFrame is CameraViewFrame cameraViewFrame ? toolTipProvider(cameraViewFrame.Camera) : null);
                    // A new child goes in at the position the loop has reached in the layout item
                    // list.
                    parent.Children.Insert(index, child);
                }
                else
                {
                    // An existing child gets the fresh layout item, and folders are reconciled
                    // recursively. Children created just above are not recursed into here.
                    child.LayoutItem = item;
                    if (item.ViewFrame is FolderViewFrame folderViewFrame)
                    {
                        RefreshChildren(child, folderViewFrame);
                    }

                    toBeRemoved.Remove(child);
                }

                index++;
            }

            Debug("RefreshChildren - ToBeRemoved:" + string.Join(",", toBeRemoved.Select(c => c.ViewFrame?.Name)));

            foreach (var item in toBeRemoved)
            {
                parent.Children.Remove(item);
            }

            Debug("RefreshChildren End - Children:" + string.Join(",", parent.Children.Select(c => c.ViewFrame?.Name)));
        }

        private static void Debug(string logContent)
        {
            // All RefreshChildren traces go through here and share one fixed prefix at debug
            // level.
            Log.Debug($"ACS-7658: {logContent}");
        }
        #endregion

        #region Event callbacks
        private void ViewCacheServiceOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // Only the server named in the flush is refreshed; the other servers' groups are left
            // as they are.
            ChangeTree?.Invoke(changer => Refresh(e.ServerId, changer));
        }
        #endregion
    }
}
