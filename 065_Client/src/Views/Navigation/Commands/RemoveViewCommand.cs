/*
 * Removes one or more views or folders from the navigation tree after the user confirms. Execute
 * starts an async flow. A single item or a one-element list goes to RemoveViewAsync, and longer
 * lists go to RemoveViewsAsync. Each path first asks the external event management facade whether
 * any affected view is in use, which picks the warning text. It then shows the prompt, rechecks
 * permission with CanExecute, and removes the items through the view facade inside a progress
 * dialog. When ids are collected for the in-use check, folders are expanded recursively so their
 * nested views are included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Video.ExternalEvents.Management;

namespace Client.Views.Navigation.Commands
{
    public class RemoveViewCommand : EditRemoveViewCommandBase
    {
        private readonly IProgressService progressService;
        private readonly IExternalEventManagementFacade externalEventManagementFacade;

        public RemoveViewCommand(
            CommandOptions commandOptions,
            IProgressService progressService,
            IViewCacheService viewCache,
            ICameraCacheService cameraCache,
            IViewFacade viewFacade,
            IExternalEventManagementFacade externalEventManagementFacade,
            IViewService viewService,
            ICacheService cacheService)
            : base(commandOptions, viewCache, cameraCache, viewFacade, viewService, cacheService)
        {
            this.progressService = progressService;
            this.externalEventManagementFacade = externalEventManagementFacade;
        }

        /// <summary>
        /// The returned task is handed to FailOnFaulted instead of being awaited, because
        /// ICommand.Execute is synchronous and cannot await the removal flow.
        /// </summary>
        public override void Execute(object parameter)
        {
            ExecuteAsync(parameter).FailOnFaulted();
        }

        /// <summary>
        /// A collection passes only if it is non-empty and every element passes the single-item
        /// check. A single item fails when it is null or holds a root frame. Otherwise it passes if
        /// its frame grants edit access, or if it has no frame at all.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            if (parameter is IEnumerable<LayoutItem> items)
            {
                return items.Any() && items.All(CanExecute);
            }

            var item = parameter as LayoutItem;

            if (item?.ViewFrame is RootViewFrame)
            {
                return false;
            }

            return (item?.ViewFrame?.HasEditAccess ?? false) || (item != null && item.ViewFrame == null);
        }

        private async Task ExecuteAsync(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Remove view");

            var item = parameter as LayoutItem;

            var layoutItems = parameter as IList<LayoutItem>;
            if (item != null)
            {
                await RemoveViewAsync(item);
            }

            // A null or empty list ends the command here. A one-element list takes the single-item
            // path so it gets the per-item prompt that names the frame.
            if (layoutItems == null || layoutItems.Count == 0)
            {
                return;
            }

            if (layoutItems.Count > 1)
            {
                await RemoveViewsAsync(layoutItems);
            }
            else
            {
                await RemoveViewAsync(layoutItems.First());
            }
        }

        private async Task RemoveViewsAsync(IList<LayoutItem> layoutItems)
        {
            // True only when every selected item is a folder without children. For a plain view
            // the cast yields null, which makes this false, so a mixed selection is always
            // prompted.
            var emptyFolderViewFrames = layoutItems.Select(layoutItem => layoutItem.ViewFrame as FolderViewFrame)
                                                   .All(folderViewFrame => folderViewFrame != null && !folderViewFrame.LayoutItems.Any());
            if (!emptyFolderViewFrames)
            {
                bool hasActiveViews = await IsViewsInUseAsync(layoutItems);
                string warningMessage = hasActiveViews ? Properties.Resources.Views_RemoveViewsMessage_IsViewsInUse : Properties.Resources.Views_RemoveViewsMessage;
                var messageBoxResult = ViewService.ShowMessageBox(
                    Owner,
                    warningMessage,
                    Properties.Resources.RemoveViewCommand_RemoveViewAsync_Remove_views,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    MessageBoxResult.Yes);

                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    Log.Info("ControlEvent - Canceled remove views");
                    return;
                }
            }

            // Permission is checked after confirmation, so a user can confirm and still be
            // refused. The whole batch is refused if any single item lacks access.
            if (!CanExecute(layoutItems))
            {
                ViewService.ShowMessageBox(
                    Owner,
                    Properties.Resources.NoPermissionToDeleteOneOrMoreViews,
                    Properties.Resources.RemoveViewCommand_RemoveViewAsync_Remove_views,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK);
                return;
            }

            await progressService.ShowProgressAsync(HostViewModel, async (IProgressViewModel model, CancellationToken ct) =>
            {
                model.Title = Properties.Resources.Views_Remove_View;
                model.Message = Properties.Resources.Views_RemovingView;

                model.AddErrorMessage<Exception>(Properties.Resources.Views_RemoveView_Failed);

                // Copied with ToList because RemoveLayoutItemsAsync takes an IReadOnlyList, which
                // IList does not provide.
                await RemoveLayoutItemsAsync(layoutItems.ToList(), ct);
            });
        }

        private async Task RemoveViewAsync(LayoutItem layoutItem)
        {
            string message = null;

            // Asked before the message is chosen, so the warning can say that views are in use.
            bool hasActiveViews = await IsViewsInUseAsync(new List<LayoutItem> { layoutItem });

            var folderViewFrame = layoutItem.ViewFrame as FolderViewFrame;

            // An empty folder leaves message null and is removed without a prompt. A non-folder
            // item, even one with no frame, always gets a prompt naming the frame.
            if (folderViewFrame != null)
            {
                if (folderViewFrame.LayoutItems.Any())
                {
                    message = string.Format(CultureInfo.CurrentCulture,
                                            hasActiveViews ? Properties.Resources.Views_RemoveGroupViewFrameMessage_IsViewsInUse : Properties.Resources.Views_RemoveGroupViewFrameMessage,
                                            layoutItem.ViewFrame.Name);
                }
            }
            else
            {
                message = string.Format(CultureInfo.CurrentCulture,
                                        hasActiveViews ? Properties.Resources.Views_RemoveViewFrameMessage_IsViewsInUse : Properties.Resources.Views_RemoveViewFrameMessage,
                                        layoutItem.ViewFrame?.Name);
            }

            if (message != null)
            {
                var messageBoxResult = ViewService.ShowMessageBox(
                    Owner,
                    message,
                    Properties.Resources.RemoveViewCommand_RemoveViewAsync_Remove_views,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Warning,
                    MessageBoxResult.Yes);

                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    Log.Info("ControlEvent - Canceled remove view");
                    return;
                }
            }

            if (!CanExecute(layoutItem))
            {
                ViewService.ShowMessageBox(
                    Owner,
                    Properties.Resources.NoPermissionToDeleteView,
                    Properties.Resources.RemoveViewCommand_RemoveViewAsync_Remove_views,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    MessageBoxResult.OK);
                return;
            }

            await progressService.ShowProgressAsync(HostViewModel, async (IProgressViewModel model, CancellationToken ct) =>
            {
                model.Title = Properties.Resources.Views_Remove_View;
                model.Message = Properties.Resources.Views_RemovingView;

                model.AddErrorMessage<Exception>(Properties.Resources.Views_RemoveView_Failed);

                await RemoveLayoutItemsAsync(new List<LayoutItem> { layoutItem }, ct);
            });

            Log.Info("Removed view: {0} of type {1}", layoutItem.ViewFrame?.Name, layoutItem.ViewFrame?.GetType());
        }

        private async Task RemoveLayoutItemsAsync(IReadOnlyList<LayoutItem> items, CancellationToken ct)
        {
            // Items without an Id are left out of the server call, yet every item is still logged
            // below.
            await ViewFacade.RemoveLayoutItemsAsync(
                items.Where(i => i.Id.HasValue)
                     .Select(i => new IdDto(i.ServerId, i.Id.Value))
                     .ToList(),
                ct);

            foreach (var item in items)
            {
                Log.Info("Removed view: {0} of type {1}", item.ViewFrame?.Name, item.ViewFrame?.GetType());
            }
        }

        private async Task<bool> IsViewsInUseAsync(IList<LayoutItem> layoutItems)
        {
            IReadOnlyList<IdDto> allViewFrameIds = GetAllViewFrameIds(layoutItems);
            // Skips the server call when no ids were collected; for example, a selection of only
            // empty folders returns false.
            return allViewFrameIds.Any() &&
                                  await externalEventManagementFacade.IsViewsInUseAsync(allViewFrameIds);
        }

        /// <summary>
        /// Collects the ids of leaf view frames, descending into folders; a folder frame adds only
        /// its children's ids. For a folder holding views with frame ids 5 and 7 and one view with
        /// no id, the result is two IdDto values, 5 and 7. Each id is paired with its own item's
        /// ServerId.
        /// </summary>
        private static IReadOnlyList<IdDto> GetAllViewFrameIds(IList<LayoutItem> layoutItems)
        {
            var ids = new List<IdDto>();

            foreach (LayoutItem layoutItem in layoutItems)
            {
                var folderViewFrame = layoutItem.ViewFrame as FolderViewFrame;
                if (folderViewFrame != null)
                {
                    ids.AddRange(GetAllViewFrameIds(folderViewFrame.LayoutItems));
                }
                else
                {
                    if (layoutItem.ViewFrame?.Id.HasValue == true)
                    {
                        var idDto = new IdDto(layoutItem.ServerId, layoutItem.ViewFrame.Id.Value);
                        ids.Add(idDto);
                    }
                }
            }

            return ids;
        }
    }
}
