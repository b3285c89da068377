/*
 * Decides whether views in the view tree may be added, edited or removed, and carries those
 * actions out. Camera, webpage and group views go through a dialog, then the change is sent to the
 * server through a facade inside a progress display. Grid, map and sequence views instead open an
 * editor tab in the currently selected tab group. Removal asks for confirmation unless every item
 * is an empty folder, then removes all items in one server call. One shared group dialog model
 * serves every add-group call, while each group edit gets a fresh model from a factory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Tabs;
using Client.Views.Add.Grid;
using Client.Views.Add.Map;
using Client.Views.Add.Sequence;
using Client.Views.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using CA.Core.Properties;
using Resources = Client.Properties.Resources;

namespace Client.Views.Private
{
    /// <summary>
    /// Apart from the injected services, the only state is the shared folderDialogModel, whose
    /// GroupName is overwritten on every add-group call.
    /// </summary>
    internal class AddEditViewService : IAddEditViewService
    {
        private readonly ICameraCacheService cameraCacheService;
        private readonly ITabService tabService;
        /// <summary>
        /// Builds the edit-camera dialog model from the camera of the cloned frame being edited.
        /// </summary>
        private readonly Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewProvider;

        #region Contstructor

        /// <summary>
        /// The factory delegates are stored rather than called here, so each dialog or tab gets
        /// whatever object the factory returns at the moment of use.
        /// </summary>
        public AddEditViewService(
            ICameraFacade cameraFacade,
            ICameraCacheService cameraCacheService,
            ITabService tabService,
            IProgressService progressService,
            IViewFacade viewFacade,
            IViewService viewService,
            IGroupViewFrameDialogViewModel folderDialogModel,
            Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewProvider,
            Func<IGroupViewFrameDialogViewModel> groupViewModelProvider,
            Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider,
            Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider,
            Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider,
            Func<ObservableCollection<CameraModel>,
            AddCameraViewFrameDialogViewModel> addCameraDialogProvider
        )
        {
            this.cameraFacade = cameraFacade;
            this.cameraCacheService = cameraCacheService;
            this.tabService = tabService;
            this.progressService = progressService;
            this.folderDialogModel = folderDialogModel;
            // The group dialog factory is stored as folderViewDialogProvider and is used only when
            // editing a group, never when adding one.
            this.folderViewDialogProvider = groupViewModelProvider;
            this.viewFacade = viewFacade;
            this.viewService = viewService;
            this.cameraViewProvider = cameraViewProvider;
            this.gridTabProvider = gridTabProvider;
            this.mapTabProvider = mapTabProvider;
            this.sequenceTabProvider = sequenceTabProvider;
            this.addCameraDialogProvider = addCameraDialogProvider;

            // Set once here because folderDialogModel is reused for every add-group call. The edit
            // path sets its own title on a separate model.
            folderDialogModel.Title = Resources.AddGroupViewCommand_Add_Group;
        }
        #endregion Contstructor

        #region IAddEditViewService
        /// <summary>
        /// T plays no part in the result, so any view type is allowed under the same parent. The
        /// parent must exist, have a non-empty server id and an id, and grant edit access.
        /// AddViewFrameAsync later reads parent.Id.Value, which this check guards.
        /// </summary>
        public bool CanAddView<T>(FolderViewFrame parent)
            where T : ViewFrame
        {
            if (parent == null || parent.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty || parent.Id == null)
            {
                return false;
            }

            return parent.HasEditAccess;
        }

        /// <summary>
        /// item itself must not be null, since ViewFrame is read from it directly. A root frame is
        /// never editable, and a missing ViewFrame gives false.
        /// </summary>
        public bool CanEditView(LayoutItem item)
        {
            switch (item.ViewFrame)
            {
                case RootViewFrame rootViewFrame:
                    return false;
                default:
                    return item.ViewFrame?.HasEditAccess ?? false;
            }
        }

        /// <summary>
        /// Stops at the first item that blocks removal, and an empty sequence gives true.
        /// </summary>
        public bool CanRemoveView(IEnumerable<LayoutItem> items)
        {
            foreach (var item in items)
            {
                // item?.Id is null both for a null item and for an item without an Id, and either
                // one blocks removal. RemoveViewAsync relies on every item having an Id.
                switch (item?.Id)
                {
                    case null:
                        return false;
                }

                switch (item.ViewFrame)
                {
                    case RootViewFrame rootViewFrame:
                        return false;
                    // An item that has an Id but no frame does not block removal.
                    case null:
                        continue;
                    default:
                        if (!item.ViewFrame.HasRemoveAccess)
                            return false;
                        break;
                }

            }

            return true;
        }

        /// <summary>
        /// Compares typeof(T) for exact equality, so a subclass of a listed frame type falls
        /// through to the default. Camera, webpage and group views open a dialog and use owner;
        /// grid, sequence and map views open a tab and ignore it.
        /// </summary>
        public void OpenAddView<T>(IViewModelBase owner, FolderViewFrame parent)
            where T : ViewFrame
        {
            switch (typeof(T))
            {
                case Type cameraView when cameraView == typeof(CameraViewFrame):
                    OpenAddCameraView(owner, parent);
                    break;
                case Type gridView when gridView == typeof(GridViewFrame):
                    OpenAddGridView(parent);
                    break;
                case Type sequenceView when sequenceView == typeof(SequenceViewFrame):
                    OpenAddSequenceView(parent);
                    break;
                case Type mapView when mapView == typeof(MapViewFrame):
                    OpenAddMapView(parent);
                    break;
                case Type webpageView when webpageView == typeof(WebpageViewFrame):
                    OpenAddWebpageView(owner, parent);
                    break;
                case Type folderView when folderView == typeof(GroupViewFrame):
                    OpenAddFolderView(owner, parent);
                    break;

                // Also reached for abstract bases such as ViewFrame or FolderViewFrame themselves.
                default:
                    throw new ArgumentException($"unknown view frame type: {typeof(T)}");
            }
        }

        /// <summary>
        /// Type patterns are tried top to bottom and the first match wins. Grid, sequence and map
        /// edits only add a tab, so the returned task completes without waiting for that editor.
        /// </summary>
        public async Task EditViewAsync(IViewModelBase owner, LayoutItem item)
        {
            switch (item.ViewFrame)
            {
                case CameraViewFrame cameraViewFrame:
                    Log.Info("ControlEvent - Edit camera view");
                    await EditCameraViewAsync(owner, cameraViewFrame);
                    break;

                case GridViewFrame _:
                    Log.Info("ControlEvent - Edit grid view");
                    // The tab factories take (parent, item): adding passes (parent, null), and
                    // editing passes (null, item) here.
                    var gridTab = gridTabProvider(null, item);

                    // SelectedTab must not be null, since its TabGroupId is read directly. The new
                    // tab joins the group of the selected tab.
                    tabService.AddTab(gridTab, tabService.SelectedTab.TabGroupId);
                    break;
                case SequenceViewFrame _:
                    Log.Info("ControlEvent - Edit salvo view");
                    var flipViewFrame = sequenceTabProvider(null, item);
                    tabService.AddTab(flipViewFrame, tabService.SelectedTab.TabGroupId);

                    break;
                case MapViewFrame _:
                    Log.Info("ControlEvent - Edit map view");
                    var mapTab = mapTabProvider(null, item);
                    tabService.AddTab(mapTab, tabService.SelectedTab.TabGroupId);
                    break;

                case WebpageViewFrame webpageViewFrame:
                    Log.Info("ControlEvent - Edit webpage view");
                    await EditWebpageViewAsync(owner, webpageViewFrame);

                    break;

                case GroupViewFrame groupViewFrame:
                    Log.Info("ControlEvent - Edit group view");
                    await EditGroupViewAsync(owner, groupViewFrame);
                    break;

                // A null ViewFrame matches no type pattern and also ends here, as does any frame
                // type not listed above.
                default:
                    throw new NotImplementedException("Editing this kind of view frame is not yet implemented.");
            }
        }

        /// <summary>
        /// The prompt is skipped only when every item's frame is a FolderViewFrame with no layout
        /// items. For two empty folders there is no prompt, but one empty folder plus a camera view
        /// asks about 2 views. All returns true for an empty list, so an empty list skips the
        /// prompt and still reaches the server call.
        /// </summary>
        public async Task RemoveViewAsync(IViewModelBase owner, IReadOnlyList<LayoutItem> items)
        {
            if (!items.All(i => i.ViewFrame is FolderViewFrame f && !f.LayoutItems.Any()) && viewService.ShowMessageBox(
                    owner,
                    Resources.Views_RemoveViewsMessage.FormatUI(items.Count),
                    Resources.RemoveViewCommand_RemoveViewAsync_Remove_views,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.Yes) != MessageBoxResult.Yes)
            {
                Log.Info("ControlEvent - Canceled remove views");
                return;
            }

            // Any exception in the lambda is reported with the remove-failed message.
            await progressService.ShowProgressAsync(owner, async (model, ct) =>
          {
              model.Title = Resources.Views_Remove_View;
              model.Message = Resources.Views_RemovingView;
              model.AddErrorMessage<Exception>(Resources.Views_RemoveView_Failed);

              // All items go to the server in a single call, and the server id is cast to Guid.
              // Id.Value would throw for an item without an Id, which CanRemoveView screens out.
              await viewFacade.RemoveLayoutItemsAsync(items.Select(i => new IdDto((Guid)i.ServerId, i.Id.Value)).ToList(), ct);

              // Logging runs only after the server call returned without throwing.
              foreach (var item in items)
              {
                  Log.Info("Removed view: {0} of type {1}", item.ViewFrame?.Name, item.ViewFrame?.GetType());
              }
          });
        }

        #endregion IAddEditViewService

        #region Private

        /// <summary>
        /// Any dialog result other than true, including null, cancels the add. The void method does
        /// not await the add task; CrashOnFaulted is attached to it instead.
        /// </summary>
        private void OpenAddCameraView(IViewModelBase owner, FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add camera view");

            // The dialog receives its own collection built from the accessible cameras, so changes
            // to the list in the dialog do not touch the cache.
            var model = addCameraDialogProvider(new ObservableCollection<CameraModel>(cameraCacheService.AccessibleCameras));
            if (viewService.ShowDialog<AddCameraViewFrameDialog>(owner, model) != true)
                return;

            // The new frame gets the parent's server id and no view id yet. Its name is taken from
            // the selected camera.
            var newViewFrame = new CameraViewFrame(parent.ServerId)
            {
                Camera = model.SelectedCamera,
                Name = model.SelectedCamera.Name,
                HasEditAccess = true
            };

            AddViewFrameAsync(owner, newViewFrame, parent).CrashOnFaulted();
        }

        /// <summary>
        /// No dialog: the grid editor tab itself handles the add, created with the parent and no
        /// item.
        /// </summary>
        private void OpenAddGridView(FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add grid view");

            var gridTab = gridTabProvider(parent, null);

            tabService.AddTab(gridTab, tabService.SelectedTab.TabGroupId);
        }

        private void OpenAddFolderView(IViewModelBase owner, FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add folder view");

            // GroupName is reset on every call because the dialog model is shared, so text from an
            // earlier cancelled dialog does not carry over. The preset name comes from the
            // parent's unique-name helper.
            folderDialogModel.GroupName = parent.GetUniqueViewFrameName(Resources.Views_New_GroupViewFrameName);

            // folderDialogModel still holds the title set in the constructor.
            if (viewService.ShowDialog<GroupViewFrameDialog>(owner, folderDialogModel) != true)
            {
                return;
            }

            var newFolderViewFrame = new GroupViewFrame(null, null, parent.ServerId)
            {
                Name = folderDialogModel.GroupName,
                HasEditAccess = true

            };

            AddViewFrameAsync(owner, newFolderViewFrame, parent).CrashOnFaulted();
        }

        private void OpenAddMapView(FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add map view");

            var mapTab = mapTabProvider(parent, null);

            tabService.AddTab(mapTab, tabService.SelectedTab.TabGroupId);
        }

        private void OpenAddSequenceView(FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add sequence view");
            var flipViewFrame = sequenceTabProvider(parent, null);
            tabService.AddTab(flipViewFrame, tabService.SelectedTab.TabGroupId);
        }

        private void OpenAddWebpageView(IViewModelBase owner, FolderViewFrame parent)
        {
            Parameter.RequiresNotNull(parent);

            Log.Info("ControlEvent - Add webpage view");

            // The frame is built before the dialog so the dialog can edit it in place. Its name is
            // preset from the default webpage name resource.
            var newViewFrame = new WebpageViewFrame(null, null, parent.ServerId)
            {
                Name = parent.GetUniqueViewFrameName(Resources.Views_New_WebpageViewFrameName)
            };
            var dialog = new WebpageViewFrameDialog
            {
                Title = Resources.WebpageViewFrameDialog_AddTitle,
                WebpageViewFrame = newViewFrame
            };
            // ShowNonMvvmDialog is used because a dialog window instance is passed here, not a
            // view model.
            if(viewService.ShowNonMvvmDialog(owner, dialog) != true)
                return;

            // Edit access is set only after the user confirms.
            dialog.WebpageViewFrame.HasEditAccess = true;

            AddViewFrameAsync(owner, newViewFrame, parent).CrashOnFaulted();
        }

        /// <summary>
        /// The lambda is not async and returns the facade task directly to the progress service.
        /// Conversion runs inside the progress callback, so a conversion exception also gets the
        /// add-failed message. parent must have an Id, which CanAddView checks.
        /// </summary>
        private Task AddViewFrameAsync(IViewModelBase owner, ViewFrame viewFrame, FolderViewFrame parent)
        {
            return progressService.ShowProgressAsync(owner, (model, ct) =>
           {
               model.Title = Resources.Views_AddingView_Title;
               model.Message = Resources.Views_AddingView;
               model.AddErrorMessage<Exception>(Resources.Views_AddView_Failed);

               var frameDto = DtoConverter.Convert(viewFrame);
               return viewFacade.AddToFolderAsync(frameDto, parent.Id.Value, ct);
           });
        }

        /// <summary>
        /// Edits a clone, so the shown frame is untouched if the dialog is cancelled. Only the
        /// camera name reaches the server, through cameraFacade rather than viewFacade. The clone's
        /// new name is not sent anywhere else.
        /// </summary>
        private async Task EditCameraViewAsync(IViewModelBase owner, CameraViewFrame cameraViewFrame)
        {
            var newCameraViewFrame = (CameraViewFrame)cameraViewFrame.Clone();

            var viewModel = cameraViewProvider(newCameraViewFrame.Camera);
            var dialogResult = viewService.ShowDialog<EditCameraViewFrameDialog>(owner, viewModel);

            if (dialogResult == true)
            {
                newCameraViewFrame.Name = viewModel.CameraName;

                await progressService.ShowProgressAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.Views_Edit_CameraView;
                    model.Message = Resources.EditViewCommand_Changing_Camera_Name;
                    // The NullReferenceException mapped here is the one thrown below for a frame
                    // without a camera id. ServerConcurrencyException shares its message, while
                    // communication failures get their own.
                    model.AddErrorMessage<NullReferenceException>(Resources.EditViewCommand_Camera_Name_Cannot_Be_Updated);
                    model.AddErrorMessage<ServerConcurrencyException>(Resources.EditViewCommand_Camera_Name_Cannot_Be_Updated);
                    model.AddErrorMessage<CommunicationException>(Resources.EditViewCommand_Communication_error);


                    // Throwing inside the progress callback lets the message registered above be
                    // shown to the user.
                    if (!newCameraViewFrame.CameraId.HasValue)
                    {
                        throw new NullReferenceException();
                    }

                    var cameraId = new CameraId(newCameraViewFrame.CameraId.Value, newCameraViewFrame.CameraServerId);
                    Log.Info("Changing camera name on camera {0} -> {1}", cameraId, viewModel.CameraName);
                    // No cancellation token is passed here, unlike the viewFacade calls.
                    await cameraFacade.ChangeCameraNameAsync(new ChangeCameraNameDto((Guid)cameraId.ServerId, cameraId.DatabaseId, viewModel.CameraName));
                }
                );
            }
        }

        /// <summary>
        /// Shows the dialog window directly, owned by the window found from owner's view or,
        /// failing that, the application's main window. The clone is edited, so cancelling leaves
        /// the original frame unchanged.
        /// </summary>
        private async Task EditWebpageViewAsync(IViewModelBase owner, WebpageViewFrame webpageViewFrame)
        {
            var newViewFrame = (WebpageViewFrame)webpageViewFrame.Clone();

            var dialog = new WebpageViewFrameDialog
            {
                Owner = owner.View?.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                Title = Resources.WebpageViewFrameDialog_EditTitle,
                WebpageViewFrame = newViewFrame
            };
            if(dialog.ShowDialog() != true)
                return;

            await progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.WebpageViewFrameDialog_EditTitle;
                model.Message = Resources.EditViewCommand_Changing_WebView;
                model.AddErrorMessage<Exception>(Resources.EditViewCommand_Changing_WebView_Failed);

                // The whole edited frame is converted and sent to the server, not just the changed
                // fields.
                var viewFrameDto = DtoConverter.Convert(newViewFrame);
                await viewFacade.EditAsync(viewFrameDto, ct);
            });
        }

        /// <summary>
        /// Takes a fresh dialog model from the factory, so the shared add-group model and its title
        /// are left alone.
        /// </summary>
        private async Task EditGroupViewAsync(IViewModelBase owner, GroupViewFrame groupViewFrame)
        {
            var viewModel = folderViewDialogProvider();

            var newViewFrame = (GroupViewFrame)groupViewFrame.Clone();

            viewModel.GroupName = newViewFrame.Name;
            viewModel.Title = Resources.EditViewCommand_Edit_Group;

            if (viewService.ShowDialog<GroupViewFrameDialog>(owner, viewModel) != true)
                return;

            await progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.EditViewCommand_Edit_Group;
                model.Message = Resources.EditViewCommand_Changing_Folder_Name;

                model.AddErrorMessage<Exception>(Resources.EditViewCommand_Changing_Folder_Name_Failed);

                // The new name is copied onto the clone only inside the progress callback, right
                // before conversion.
                newViewFrame.Name = viewModel.GroupName;

                var viewFrameDto = DtoConverter.Convert(newViewFrame);
                await viewFacade.EditAsync(viewFrameDto, ct);
            });
        }
        #endregion Private

        #region Fields

        private readonly ICameraFacade cameraFacade;
        private readonly IProgressService progressService;
        /// <summary>
        /// Shared by every add-group call; its title is set once in the constructor.
        /// </summary>
        private readonly IGroupViewFrameDialogViewModel folderDialogModel;
        private readonly IViewFacade viewFacade;
        private readonly IViewService viewService;
        /// <summary>
        /// Called once per group edit to get a fresh dialog model.
        /// </summary>
        private readonly Func<IGroupViewFrameDialogViewModel> folderViewDialogProvider;
        private readonly Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider;
        private readonly Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider;
        private readonly Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider;
        private readonly Func<ObservableCollection<CameraModel>, AddCameraViewFrameDialogViewModel> addCameraDialogProvider;

        #endregion Fields
    }
}
