/*
 * A view model for a navigation control with two tabs: a tree of views and folders, and a flat
 * list of cameras. It adopts the tree root and camera collection owned by the navigation service.
 * It follows service events (root replaced, view navigated, workspace, panel or setting changes),
 * mostly by re-raising property notifications. Edit, remove, drag-drop reorder, select-all and
 * keyboard up/down selection act on either the tree selection or the camera selection, chosen by
 * IsViewTabSelected. Expanded folder ids are kept per server inside the general user settings.
 * InitAsync must run first to attach handlers and load the edit permission, and
 * UnSubscribeToEvents detaches the handlers InitAsync attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation.Commands;
using Client.Application.Settings;
using Client.Application.ViewNavigation.Private.AddViewButton;
using Client.Application.Workspace;
using Client.Common;
using Client.Configuration.Server.UserPermission;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.ViewRoot;
using Client.Recording.WorkspaceRecordings.Playback;
using Client.Properties;

namespace Client.Application.ViewNavigation
{

    /// <summary>
    /// State is split between ViewModelBase's keyed property store (IsViewTabSelected,
    /// ButtonPanelVisibility) and the injected services; RootItem and Cameras are read from the
    /// navigation service rather than built here.
    /// </summary>
    public class TreeViewNavigationControlViewModel : ViewModelBase, ITreeViewNavigationControlViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IViewNavigationService viewNavigationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IExpandablesService expandablesService;
        private readonly IViewFrameService viewFrameService;
        private readonly IAddViewContextMenuService addViewContextMenuService;
        private readonly IMultiSelectionService multiSelectionService;
        private readonly IUserPermissionService userPermissionService;
        private readonly IViewService viewService;
        private readonly ITreeViewControlService treeViewControlService;
        private readonly ICommand editViewCommand;
        private readonly ICommand removeViewCommand;
        private readonly ICommand editCameraNameCommand;

        /// <summary>
        /// Set only by the tab control focus commands; SelectAllItems returns early while it is
        /// false, so select-all requests are ignored unless the tab control has focus.
        /// </summary>
        private bool isTabControlFocused;
        /// <summary>
        /// Stays false until the permission query at the end of InitAsync completes; it decides the
        /// button panel visibility and whether right-clicking empty tree space offers the add-view
        /// menu.
        /// </summary>
        private bool canEditView;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewNavigationControlViewModel"/> class.
        /// </summary>
        /// <param name="selectedWorkspaceService">The selected workspace service.</param>
        /// <param name="viewNavigationService">The view navigation service.</param>
        /// <param name="serverSelectionService">The server selection service.</param>
        /// <param name="generalUserSettings">The general user settings.</param>
        /// <param name="expandablesService">The expandables service.</param>
        public TreeViewNavigationControlViewModel(
            ISelectedWorkspaceService selectedWorkspaceService,
            IViewNavigationService viewNavigationService,
            IServerSelectionService serverSelectionService,
            IGeneralUserSettings generalUserSettings,
            IExpandablesService expandablesService,
            ITreeViewControlService treeViewControlService,
            IViewFrameService viewFrameService,
            Func<CommandOptions, EditViewCommand> editViewCommandProvider,
            Func<CommandOptions, RemoveViewCommand> removeViewCommandProvider,
            Func<Func<FolderViewFrame>, AddViewButtonViewModel> addViewButtonViewModelProvider,
            IAddViewContextMenuService addViewContextMenuService,
            Func<CommandOptions, EditCameraNameCommand> editCameraNameCommandProvider,
            IMultiSelectionService multiSelectionService,
            IUserPermissionService userPermissionService,
            IViewService viewService
            )
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.viewNavigationService = viewNavigationService;
            this.serverSelectionService = serverSelectionService;
            this.generalUserSettings = generalUserSettings;
            this.expandablesService = expandablesService;
            this.viewFrameService = viewFrameService;
            this.addViewContextMenuService = addViewContextMenuService;
            this.multiSelectionService = multiSelectionService;
            this.userPermissionService = userPermissionService;
            this.viewService = viewService;
            this.treeViewControlService = treeViewControlService;

            // The drag-drop handler receives a packed list describing the sources, the target and
            // the drop position; see MoveViewAsync.
            ReorderViewsCommand = new RelayCommandAsync(MoveViewAsync);

            // Each provider gets CommandOptions holding the main window current at construction
            // and this view model. The underlying commands are kept private so CanEditView and
            // CanRemoveView can choose what argument to pass.
            editViewCommand = editViewCommandProvider.Invoke(CreateCommandOptions());
            EditCommand = new RelayCommand(EditView, CanEditView);

            removeViewCommand = removeViewCommandProvider.Invoke(CreateCommandOptions());
            RemoveCommand = new RelayCommand(RemoveView, CanRemoveView);

            LeftMouseButtonDownCommand = new RelayCommand(OnLeftMouseButtonDown);
            SelectPreviousItemCommand = new RelayCommand(SelectPreviousItem);
            SelectNextItemCommand = new RelayCommand(SelectNextItem);
            
            editCameraNameCommand = editCameraNameCommandProvider.Invoke(CreateCommandOptions());
            // These lambdas only flip the focus flag that SelectAllItems checks.
            TabControlGotFocusCommand = new RelayCommand(() => isTabControlFocused = true);
            TabControlLostFocusCommand = new RelayCommand(() => isTabControlFocused = false);

            // GetParent is passed as a delegate, so the add button resolves its target folder when
            // it is used, from whatever the navigation service has selected at that moment.
            AddButtonViewModel = addViewButtonViewModelProvider.Invoke(GetParent);
        }

        /// <summary>
        /// Gets or sets the add button view model.
        /// </summary>
        /// <value>
        /// The add button view model.
        /// </value>
        public AddViewButtonViewModel AddButtonViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the tab control got focus command.
        /// </summary>
        /// <value>
        /// The tab control got focus command.
        /// </value>
        public ICommand TabControlGotFocusCommand { get; set; }

        /// <summary>
        /// Gets or sets the tab control lost focus command.
        /// </summary>
        /// <value>
        /// The tab control lost focus command.
        /// </value>
        public ICommand TabControlLostFocusCommand { get; set; }

        /// <summary>
        /// Gets or sets the left mouse button down command.
        /// </summary>
        /// <value>
        /// The left mouse button down command.
        /// </value>
        public ICommand LeftMouseButtonDownCommand { get; set; }

        /// <summary>
        /// Gets or sets the edit command.
        /// </summary>
        /// <value>
        /// The edit command.
        /// </value>
        public ICommand EditCommand { get; set; }

        /// <summary>
        /// Gets or sets the remove command.
        /// </summary>
        /// <value>
        /// The remove command.
        /// </value>
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// Gets the reorder views command.
        /// </summary>
        /// <value>
        /// The reorder views command.
        /// </value>
        public ICommand ReorderViewsCommand { get; }

        /// <summary>
        /// Gets or sets the move up command.
        /// </summary>
        /// <value>
        /// The move up command.
        /// </value>
        public ICommand SelectPreviousItemCommand { get; set; }

        /// <summary>
        /// Gets or sets the move down command.
        /// </summary>
        /// <value>
        /// The move down command.
        /// </value>
        public ICommand SelectNextItemCommand { get; set; }

        /// <summary>
        /// Gets or sets the root.
        /// </summary>
        /// <value>
        /// The root.
        /// </value>
        public TreeViewItemViewModel RootItem { get; private set; }

        /// <summary>
        /// Gets or sets the selected views.
        /// </summary>
        /// <value>
        /// The selected views.
        /// </value>
        public IList<TreeViewItemViewModel> SelectedItems => RootItem?.SelectedItems;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is view tab selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is view tab selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsViewTabSelected
        {
            get
            {
                // Read through ViewModelBase's keyed store; this flag decides whether edit,
                // select-all and previous/next selection work on the tree or on the camera list.
                return Get<bool>(nameof(IsViewTabSelected));
            }
            set
            {
                Set(value, nameof(IsViewTabSelected));
            }
        }

        /// <summary>
        /// Gets the button panel visibility.
        /// </summary>
        /// <value>
        /// The button panel visibility.
        /// </value>
        public Visibility ButtonPanelVisibility { get => Get<Visibility>(nameof(ButtonPanelVisibility)); private set => Set(value, nameof(ButtonPanelVisibility)); }

        /// <summary>
        /// Builds the drag payload from the selected cameras, or null when none is selected. The
        /// server id comes from the first selected camera only, so with cameras A and B selected
        /// the layout item is created for A's server and holds both camera ids.
        /// </summary>
        public ViewDropData CamerasDragDropData
        {
            get
            {
                var selectedCameraViews = Cameras.Where(c => c.IsSelected).ToList();
                if (!selectedCameraViews.Any())
                {
                    return null;
                }

                var serverId = selectedCameraViews.First().Camera.ServerId;
                var selectedCameraIds = selectedCameraViews.Select(c => new CameraId(c.Camera)).Evaluate();
                var dropLayoutItem = viewFrameService.CreateLayoutItem(serverId, selectedCameraIds);
                return new ViewDropData(dropLayoutItem);
            }
        }

        /// <summary>
        /// Drag payload for a multi-selection of views. With zero or one selected item it returns
        /// null. Items whose view frame has the exact runtime type GroupViewFrame are filtered out,
        /// and if nothing remains the result is null too. Example: three selected items, one of
        /// them a group, give a layout item built from the other two, tagged with the first
        /// remaining item's server id.
        /// </summary>
        public ViewDropData ViewsDragDropData
        {
            get
            {
                if (RootItem.SelectedItems.Count <= 1)
                {
                    return null;
                }

                var selectedViews = RootItem.SelectedItems.Where(v => v.ViewFrame?.GetType() != typeof(GroupViewFrame));
                if (!selectedViews.Any())
                {
                    return null;
                }

                var serverId = selectedViews.First().ViewFrame.ServerId;
                var selectedViewFrames = new System.Collections.ObjectModel.ReadOnlyCollection<ViewFrame>(selectedViews.Select(v => v.ViewFrame).ToList());
                var dropLayoutItem = viewFrameService.CreateLayoutItem(serverId, selectedViewFrames);
                return new ViewDropData(dropLayoutItem);
            }
        }

        /// <summary>
        /// Gets or sets the cameras.
        /// </summary>
        /// <value>
        /// The cameras.
        /// </value>
        public System.Collections.ObjectModel.ObservableCollection<ICameraIconViewModel> Cameras
        {
            // Passes the service's collection straight through, so selection changes on camera
            // icons are shared with the service.
            get { return viewNavigationService.Cameras; }
        }

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        /// <value>
        /// The context menu items.
        /// </value>
        public IEnumerable<MenuItemViewModelBase> ContextMenuItems => GetContextMenu();

        /// <summary>
        /// Gets a value indicating whether this instance is view navigation available.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is view navigation available; otherwise, <c>false</c>.
        /// </value>
        public bool IsViewNavigationAvailable
        {
            // Tree navigation must be turned on in the settings. Live view then always qualifies.
            // Recordings qualifies only while neither the bookmarks panel nor the smart search
            // panel is expanded, and any other workspace gives false. The workspace, expandable
            // and settings handlers re-notify all properties so this value is read again.
            get
            {
                var selectedWorkspaceId = selectedWorkspaceService.SelectedWorkspace.Identifier;
                return generalUserSettings.IsTreeViewNavigation &&
                    (selectedWorkspaceId == WorkspaceIdentifier.LiveView ||
                        (!expandablesService.IsBookmarksExpanded &&
                        !expandablesService.IsSmartSearchExpanded &&
                        selectedWorkspaceId == WorkspaceIdentifier.Recordings));
            }
        }

        /// <summary>
        /// Null when there is no root or no selected item; used by the edit path, which also
        /// requires exactly one selected item.
        /// </summary>
        private ViewFrame SelectedView => RootItem?.SelectedItem?.ViewFrame;

        /// <summary>
        /// Unselects all views.
        /// </summary>
        public void UnSelectAllViews()
        {
            // Clears the selection across the whole tree through the root; callers run it before
            // applying a range selection or opening an item's context menu.
            RootItem.UnselectAllItems();
        }

        /// <summary>
        /// Subscribes to events and loads the edit permission.
        /// </summary>
        public async Task InitAsync()
        {
            // Handlers are attached before the permission await, so the tree and the events are
            // live while the permission is still loading and canEditView is still false.
            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;

            viewNavigationService.RootItemUpdated += OnRootItemUpdated;
            // Called directly so a root that already exists in the service is adopted now, without
            // waiting for the next RootItemUpdated event.
            OnRootItemUpdated(null, null);

            expandablesService.ExpandedItemChanged += OnExpandedItemChanged;

            generalUserSettings.PropertyChanged += OnGeneralUserSettingsChanged;

            viewNavigationService.ViewNavigated += OnViewNavigated;

            treeViewControlService.ViewTabRequested += OnViewTabRequested;
            treeViewControlService.SelectAllItemsRequested += OnSelectAllItemsRequested;

            multiSelectionService.ItemShiftClicked += OnItemShiftClicked;
            multiSelectionService.CameraIconRightClicked += OnCameraRightClicked;

            // The permission is loaded once here; the button panel is collapsed unless the user
            // may edit views.
            canEditView = await userPermissionService.CanEditViewsAsync();
            ButtonPanelVisibility = canEditView ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Mirrors the subscriptions made in InitAsync, one removal for each handler attached
        /// there.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            selectedWorkspaceService.SelectedWorkspaceChanged -= OnSelectedWorkspaceChanged;

            viewNavigationService.RootItemUpdated -= OnRootItemUpdated;

            expandablesService.ExpandedItemChanged -= OnExpandedItemChanged;

            generalUserSettings.PropertyChanged -= OnGeneralUserSettingsChanged;

            viewNavigationService.ViewNavigated -= OnViewNavigated;

            treeViewControlService.ViewTabRequested -= OnViewTabRequested;
            treeViewControlService.SelectAllItemsRequested -= OnSelectAllItemsRequested;

            multiSelectionService.ItemShiftClicked -= OnItemShiftClicked;
            multiSelectionService.CameraIconRightClicked -= OnCameraRightClicked;
        }

        /// <summary>
        /// Runs on every read of ContextMenuItems and has side effects. With no right-clicked tree
        /// item, users who may edit get the add-view menu aimed at the root folder and others get
        /// null, meaning no menu. With a right-clicked item, the tree selection is cleared and the
        /// item's right-click flag is reset, so the next read does not find it again, and the
        /// item's own menu is returned.
        /// </summary>
        private IEnumerable<MenuItemViewModelBase> GetContextMenu()
        {
            var item = RootItem?.FindRightClickedItem();

            if (item == null && canEditView)
            {
                return addViewContextMenuService.CreateMenuItems(CreateCommandOptions(() => viewNavigationService.RootViewFrame));
            }

            if (item == null)
            {
                return null;
            }

            UnSelectAllViews();
            item.IsRightClicked = false;

            return item.ContextMenuItems;
        }

        private bool CanRemoveView()
        {
            // The remove command is asked about the first selected item only, or null when nothing
            // is selected, while RemoveView hands it the layout items of every selected item.
            return removeViewCommand.CanExecute(SelectedItems?.FirstOrDefault());
        }

        private void RemoveView()
        {
            // The argument is a list holding the layout item of each selected tree item.
            removeViewCommand.Execute(RootItem.SelectedItems.Select(i => i.LayoutItem).ToList());
        }

        private bool CanEditView()
        {
            // The tree tab needs exactly one selected item with a view frame that the edit command
            // accepts. The camera tab needs exactly one selected camera that the rename command
            // accepts; for example, two selected cameras give false.
            if (IsViewTabSelected)
            {
                return RootItem?.SelectedItems?.Count == 1 && SelectedView != null && editViewCommand.CanExecute(SelectedView);
            }
            else
            {
                var selectedCameras = Cameras.Where(c => c.IsSelected).ToList();
                return selectedCameras.Count == 1 && editCameraNameCommand.CanExecute(selectedCameras.First().Camera);
            }
        }

        private void EditView()
        {
            if (IsViewTabSelected)
            {
                // The single-selection check is repeated here, so a multi-selection never opens an
                // editor for just one of the items.
                if (RootItem.SelectedItems.Count == 1)
                {
                    editViewCommand.Execute(SelectedView);
                }
            }
            else
            {
                var selectedCameras = Cameras.Where(c => c.IsSelected).ToList();
                if (selectedCameras.Count == 1)
                {
                    editCameraNameCommand.Execute(selectedCameras.First().Camera);
                }
            }
        }

        /// <summary>
        /// Mirrors navigation made elsewhere into the tree selection. It is ignored when a screen
        /// rather than a layout is navigated, when there is no root, or when the event came from
        /// the root itself, so the tree's own clicks do not echo back. A layout whose view frame
        /// has an id selects just that tree item; if the id is not found, the selection is left
        /// unchanged. A layout without such an id clears the tree selection.
        /// </summary>
        private void OnViewNavigated(object sender, ViewNavigatedEventArgs e)
        {
            if (e.NavigatedScreen == null && RootItem != null && !Equals(e.OriginalSource, RootItem))
            {
                if (e.LayoutItem?.ViewFrame?.Id != null)
                {
                    var selectedItem = RootItem.FindItemByViewFrameId(e.LayoutItem.ViewFrame.Id.Value);
                    if (selectedItem != null)
                    {
                        RootItem.UnselectAllItems();
                        selectedItem.IsSelected = true;
                    }
                }
                else
                {
                    RootItem.UnselectAllItems();
                }
            }
        }

        private void OnSelectAllItemsRequested(object sender, EventArgs eventArgs)
        {
            SelectAllItems();
        }

        /// <summary>
        /// Requests from the tree view control service switch the control to the views tab.
        /// </summary>
        private void OnViewTabRequested(object sender, EventArgs eventArgs)
        {
            IsViewTabSelected = true;
        }

        /// <summary>
        /// The workspace feeds IsViewNavigationAvailable, so every property is re-notified rather
        /// than just that one.
        /// </summary>
        private void OnSelectedWorkspaceChanged(object sender, WorkspaceChangedEventArgs workspaceChangedEventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Clicking empty space clears the tree selection and the service's selected layout item.
        /// It also clears the shift-click anchor, so the next shift-click selects a single item
        /// instead of a range.
        /// </summary>
        private void OnLeftMouseButtonDown()
        {
            RootItem.UnselectAllItems();
            viewNavigationService.UpdateSelectedLayoutItem(null);
            multiSelectionService.LastSelectedView = null;
        }

        /// <summary>
        /// The handler is first detached from the old root so a replaced root no longer writes to
        /// the settings. If the service has no root, the old RootItem is kept but no longer
        /// tracked. The new root is expanded, and the current server's saved folders are
        /// re-expanded before the handler is attached, so expansion events raised during the
        /// restore are not written back. Finally the service's selected layout item is re-selected
        /// and all properties are re-notified.
        /// </summary>
        private void OnRootItemUpdated(object sender, EventArgs e)
        {
            if (RootItem != null)
            {
                RootItem.IsExpandedChanged -= OnIsExpandedChanged;
            }

            if (viewNavigationService.RootItem == null)
            {
                return;
            }

            RootItem = viewNavigationService.RootItem;
            RootItem.IsExpanded = true;
            RootItem.ExpandItems(GetSelectedServerExpandedGroups());
            RootItem.IsExpandedChanged += OnIsExpandedChanged;
            RootItem.SelectItem(viewNavigationService.SelectedLayoutItem);
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Items without a layout item id are not recorded. The list returned is the same instance
        /// stored in the settings dictionary, so editing it in place persists the change. Example:
        /// expanding folder 12 on server 3 appends 12 to server 3's list, and collapsing it removes
        /// 12 again; the Contains checks prevent duplicates and failed removals.
        /// </summary>
        private void OnIsExpandedChanged(object sender, TreeViewItemEventArgs e)
        {
            var item = e.TreeViewItemViewModel;
            if (!item.LayoutItemId.HasValue)
            {
                return;
            }

            var expandedIds = GetSelectedServerExpandedGroups();
            if (item.IsExpanded)
            {
                if (!expandedIds.Contains(item.LayoutItemId.Value))
                {
                    expandedIds.Add(item.LayoutItemId.Value);
                }
            }
            if (!item.IsExpanded)
            {
                if (expandedIds.Contains(item.LayoutItemId.Value))
                {
                    expandedIds.Remove(item.LayoutItemId.Value);
                }
            }
        }

        /// <summary>
        /// Expanding or collapsing the bookmarks or smart search panel changes
        /// IsViewNavigationAvailable, so all properties are re-notified.
        /// </summary>
        private void OnExpandedItemChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Only the tree-navigation toggle matters here; other setting changes are ignored.
        /// </summary>
        private void OnGeneralUserSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(generalUserSettings.IsTreeViewNavigation))
            {
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// The parameter is a list of three entries: the dragged tree items, the item dropped on
        /// (null for empty space), and a nullable flag where true means above the target, false
        /// means below and null means onto it. The move is dropped when there are no sources, or
        /// when the sources do not all share one non-null tree parent. Otherwise a target folder
        /// and an insert index are worked out and the move is handed to the navigation service.
        /// </summary>
        private Task MoveViewAsync(object parameter)
        {
            if (parameter == null)
            {
                return Task.CompletedTask;
            }

            var dragInfo = (List<object>)parameter;
            var sourceItems = dragInfo[0] as List<TreeViewItemViewModel>;
            var targetItem = dragInfo[1] as TreeViewItemViewModel;
            bool? dragAboveIndicator = (bool?)dragInfo[2];

            if (sourceItems == null || !sourceItems.Any())
            {
                return Task.CompletedTask;
            }

            var treeViewParent = sourceItems.First()?.Parent;

            if (sourceItems.Any(sourceItem => treeViewParent == null || !Equals(treeViewParent, sourceItem.Parent)))
            {
                return Task.CompletedTask;
            }

            FolderViewFrame targetParent;
            int targetIndex;
            var sourceLayoutItems = sourceItems.Select(item => item.LayoutItem).ToList();

            // Dropping on empty space targets the root folder: index 0 when above, otherwise the
            // end. Example: with 5 root items, a drop below gives index 5.
            if (targetItem == null)
            {
                targetParent = viewNavigationService.RootViewFrame;
                targetIndex = dragAboveIndicator == true ? 0 : targetParent.LayoutItems.Count;
            }
            else
            {
                // A target without a tree parent is the root item itself, and dropping on it is
                // rejected.
                if (targetItem.Parent == null)
                {
                    return Task.CompletedTask;
                }

                // A folder target is refused if it is one of the sources or lies inside one of
                // them. Missing edit access on that folder shows a message box before aborting.
                if (targetItem.ViewFrame is FolderViewFrame targetFolder)
                {
                    if (IsForbiddenFolderMove(sourceItems, targetFolder))
                    {
                        return Task.CompletedTask;
                    }

                    if (!targetFolder.HasEditAccess)
                    {
                        viewService.ShowMessageBox(this, Resources.MoveView_NoAccessToFolder, Resources.MoveView_Title,
                            MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return Task.CompletedTask;
                    }

                    // Above: insert before the folder, at its index among the tree parent's
                    // Children, inside the folder's layout parent.
                    if (dragAboveIndicator == true)
                    {
                        targetParent = targetItem.LayoutItem?.Parent as FolderViewFrame;
                        targetIndex = targetItem.Parent.Children.IndexOf(targetItem);
                    }
                    else if (dragAboveIndicator == false)
                    {
                        // Below a non-empty folder inserts as its first child. Below an empty
                        // folder places the sources after it in its parent; for example, an empty
                        // folder at index 2 gives index 3.
                        if (targetFolder.LayoutItems.Any())
                        {
                            targetParent = targetFolder;
                            targetIndex = 0;
                        }
                        else
                        {
                            targetParent = targetItem.LayoutItem.Parent as FolderViewFrame;
                            targetIndex = targetItem.Parent.Children.IndexOf(targetItem) + 1;
                        }
                    }
                    else
                    {
                        // Dropping onto the folder appends as its last child, at the current child
                        // count.
                        targetParent = targetFolder;
                        targetIndex = targetItem.Children.Count;
                    }
                }
                else
                {
                    // A view target puts the sources beside it in its parent folder, after the
                    // same containment check. A parent without edit access rejects the drop
                    // silently, unlike the folder case.
                    targetParent = targetItem.LayoutItem.Parent as FolderViewFrame;

                    if (IsForbiddenFolderMove(sourceItems, targetParent))
                    {
                        return Task.CompletedTask;
                    }

                    if (targetParent != null && !targetParent.HasEditAccess)
                    {
                        return Task.CompletedTask;
                    }

                    // A null flag is treated like below. Example: a target at index 4 gives 4 when
                    // above and 5 otherwise.
                    targetIndex = dragAboveIndicator == true ? targetItem.Parent.Children.IndexOf(targetItem) : targetItem.Parent.Children.IndexOf(targetItem) + 1;
                }
            }

            // This view model is passed as the source, which OnViewNavigated compares against the
            // root, not against this object.
            return viewNavigationService.MoveViewAsync(this, sourceLayoutItems, targetParent, targetIndex);
        }

        /// <summary>
        /// Walks the source subtrees recursively and reports true if any source, or any descendant
        /// of a source, has the target folder's id. A null target is allowed. Example: moving
        /// folder 7 that contains folder 9 onto folder 9 finds 9 among 7's children and returns
        /// true.
        /// </summary>
        private static bool IsForbiddenFolderMove(IEnumerable<TreeViewItemViewModel> sourceItems, FolderViewFrame targetFolder)
        {
            if (targetFolder == null)
            {
                return false;
            }

            if (sourceItems.Any(sourceItem => sourceItem.ViewFrame.Id == targetFolder.Id))
            {
                return true;
            }

            return sourceItems.Any(sourceItem => IsForbiddenFolderMove(sourceItem.Children.Cast<TreeViewItemViewModel>(), targetFolder));
        }

        /// <summary>
        /// Picks the selected item itself when it is a folder, otherwise its parent folder,
        /// otherwise the root folder. For example, a selected view inside folder F gives F, and no
        /// selection gives the root.
        /// </summary>
        private FolderViewFrame GetParent()
        {
            var layoutItem = viewNavigationService.SelectedLayoutItem;

            var parentFolder = layoutItem?.ViewFrame as FolderViewFrame;
            if (parentFolder == null)
            {
                parentFolder = layoutItem?.Parent as FolderViewFrame ?? viewNavigationService.RootViewFrame;
            }

            return parentFolder;
        }

        /// <summary>
        /// The main window is read at call time and is null when there is no current application;
        /// the parent delegate stays null unless a caller supplies one.
        /// </summary>
        private CommandOptions CreateCommandOptions(Func<FolderViewFrame> getParentFunc = null)
        {
            var window = System.Windows.Application.Current?.MainWindow;
            return new CommandOptions(window, this, getParentFunc);
        }

        /// <summary>
        /// Returns the expanded-folder list for the server selected at call time. A missing entry
        /// is created and stored in the settings at once, so later in-place edits by
        /// OnIsExpandedChanged persist.
        /// </summary>
        private IList<int> GetSelectedServerExpandedGroups()
        {
            List<int> expandedIds;
            var serverId = serverSelectionService.SelectedServerId;
            if (!generalUserSettings.ExpandedGroupsViewFrameIds.TryGetValue(serverId, out expandedIds))
            {
                expandedIds = new List<int>();
                generalUserSettings.ExpandedGroupsViewFrameIds.Add(serverId, expandedIds);
            }
            return expandedIds;
        }

        /// <summary>
        /// A right-click on a camera icon first clears the selection of every camera in the list.
        /// </summary>
        private void OnCameraRightClicked(object sender, MultiSelectionEventArgs e)
        {
            foreach (var existingCamera in Cameras)
            {
                existingCamera.SetSelection(isSelected: false);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the clicked item: camera icons get a camera range,
        /// tree items get a view range, and anything else is ignored.
        /// </summary>
        private void OnItemShiftClicked(object sender, MultiSelectionEventArgs e)
        {
            var cameraIconViewModel = e.ClickedItem as CameraIconViewModel;
            var treeItemViewModel = e.ClickedItem as TreeViewItemViewModel;

            if (cameraIconViewModel != null)
            {
                SelectRangeOfCameras(cameraIconViewModel);
            }
            else if (treeItemViewModel != null)
            {
                SelectRangeOfViews(treeItemViewModel);
            }
        }

        /// <summary>
        /// Works on the tree flattened in the root's enumeration order. The selection is cleared,
        /// and then either the clicked item alone is selected, when the service's anchor is not in
        /// the list, or every item between the anchor and the clicked item inclusive. Example:
        /// anchor at 2 and click at 5 select items 2 through 5, four in total.
        /// </summary>
        private void SelectRangeOfViews(TreeViewItemViewModel clickedView)
        {
            var flattenedViewList = RootItem.ToList();
            var clickedViewIndex = flattenedViewList.IndexOf(clickedView);
            var lastSelectedViewIndex = flattenedViewList.IndexOf(multiSelectionService.LastSelectedView);

            UnSelectAllViews();

            if (lastSelectedViewIndex == -1)
            {
                // no previous selection found 
                clickedView.IsSelected = true;
            }
            else
            {
                var minIndex = Math.Min(clickedViewIndex, lastSelectedViewIndex);
                var maxIndex = Math.Max(clickedViewIndex, lastSelectedViewIndex);
                for (int i = minIndex; i <= maxIndex; i++)
                {
                    flattenedViewList[i].IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same range logic over the camera list, using the service's last selected camera as the
        /// anchor. Example: anchor at 6 and click at 3 select cameras 3 through 6.
        /// </summary>
        private void SelectRangeOfCameras(CameraIconViewModel shiftClickedCamera)
        {
            var shiftClickedCameraIndex = Cameras.IndexOf(shiftClickedCamera);
            var lastSelectedCameraIndex = Cameras.IndexOf(multiSelectionService.LastSelectedCamera);

            ClearCameraSelections();

            if (lastSelectedCameraIndex == -1)
            {
                // no previous selection found 
                shiftClickedCamera.SetSelection(true);
            }
            else
            {
                var minIndex = Math.Min(shiftClickedCameraIndex, lastSelectedCameraIndex);
                var maxIndex = Math.Max(shiftClickedCameraIndex, lastSelectedCameraIndex);
                for (int i = minIndex; i <= maxIndex; i++)
                {
                    Cameras[i].SetSelection(true);
                }
            }
        }

        /// <summary>
        /// Deselects every camera one by one through SetSelection.
        /// </summary>
        private void ClearCameraSelections()
        {
            foreach (var existingCamera in Cameras)
            {
                existingCamera.SetSelection(isSelected: false);
            }
        }

        /// <summary>
        /// Needs the tab control to have focus. The tree tab delegates to the root; the camera tab
        /// selects every camera.
        /// </summary>
        private void SelectAllItems()
        {
            if (!isTabControlFocused)
            {
                return;
            }

            if (IsViewTabSelected)
            {
                RootItem.SelectAllItems();
            }
            else
            {
                foreach (var camera in Cameras)
                {
                    camera.SetSelection(true);
                }
            }
        }

        private void SelectPreviousItem()
        {
            if (IsViewTabSelected)
            {
                // Flatten the view tree into an enumerable list, starting from the root of the tree
                var flattenedViewList = RootItem.ToList();

                // Start from the first element. Technically the root is the first element, but we do not wish to select it.
                for (var i = 1; i < flattenedViewList.Count; i++)
                {
                    // The ascending loop means a newly selected item at i - 1 is already behind
                    // the loop index, so each call extends every selected item by exactly one
                    // step. This method clears nothing itself, so item 3 selected becomes items 2
                    // and 3 selected.
                    if (flattenedViewList[i].IsSelected)
                    {
                        flattenedViewList[i - 1].SetSelectionAndExpandParent(true);
                    }
                }
            }
            else
            {
                // Start from the second element.
                for (var i = 1; i < Cameras.Count; i++)
                {
                    // Same one-step upward extension for cameras; a selected first camera has
                    // nothing above it and adds nothing.
                    if (Cameras[i].IsSelected)
                    {
                        Cameras[i - 1].SetSelection(true);
                    }
                }
            }
        }

        private void SelectNextItem()
        {
            if (IsViewTabSelected)
            {
                // Flatten the view tree into an enumerable list, starting from the root of the tree
                var flattenedViewList = RootItem.ToList();

                // Start from the second to last element.
                for (var i = flattenedViewList.Count - 2; i >= 0; i--)
                {
                    // The descending loop keeps a newly selected i + 1 out of the remaining
                    // iterations, and starting at Count - 2 keeps i + 1 within bounds. Example:
                    // item 3 selected becomes items 3 and 4 selected.
                    if (flattenedViewList[i].IsSelected)
                    {
                        flattenedViewList[i + 1].SetSelectionAndExpandParent(true);
                    }
                }
            }
            else
            {
                // Start from the second to last element.
                for (var i = Cameras.Count -2; i >= 0; i--)
                {
                    // Mirrors the tree case for cameras; a selected last camera adds nothing,
                    // because the loop starts one before the end.
                    if (Cameras[i].IsSelected)
                    {
                        Cameras[i + 1].SetSelection(true);
                    }
                }
            }
        }
    }
}
