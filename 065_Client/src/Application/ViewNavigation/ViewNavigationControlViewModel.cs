using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Application.ViewNavigation.Private;
using Client.Application.ViewNavigation.Private.AddViewButton;
using Client.Application.Workspace;
using Client.Common.UI.Controls.CameraList;
using Client.Configuration.Server.UserPermission;
using Client.LiveView;
using Client.LiveView.FullScreen.Private;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Client.Application.ViewNavigation
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    /// <summary>
    /// Implements the view model of the <see cref="ViewNavigationControl"/>.
    /// </summary>
    public class ViewNavigationControlViewModel : ViewModelBase, IViewNavigationControlViewModel
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IFullScreenService fullScreenService;
        private readonly IViewNavigationService viewNavigationService;
        private readonly IScreenService screenService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ICameraListPopupService cameraListPopupService;
        private readonly IUserPermissionService userPermissionService;
        private Window owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewNavigationControlViewModel"/> class
        /// </summary>
        public ViewNavigationControlViewModel(
            ISelectedWorkspaceService selectedWorkspaceService,
            IFullScreenService fullScreenService,
            IViewNavigationService viewNavigationService,
            IUserPermissionService userPermissionService,
            IScreenService screenService,
            ICameraListPopupService cameraListPopupService,
            IGeneralUserSettings generalUserSettings,
            Func<Func<FolderViewFrame>,AddViewButtonViewModel> addViewButtonViewModelProvider)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.fullScreenService = fullScreenService;
            this.viewNavigationService = viewNavigationService;
            this.screenService = screenService;
            this.generalUserSettings = generalUserSettings;
            this.cameraListPopupService = cameraListPopupService;
            this.userPermissionService = userPermissionService;

            // The parameter is the clicked icon view model; NavigateToView ignores any other
            // value.
            NavigateCommand = new RelayCommand(NavigateToView, null);

            NavigateToPreviousCommand = new RelayCommand(() => viewNavigationService.NavigateToPreviousView());

            NavigateToNextCommand = new RelayCommand(() => viewNavigationService.NavigateToNextView());

            NavigateToFirstCommand = new RelayCommand(viewNavigationService.NavigateToFirst);

            NavigateToLastCommand = new RelayCommand(viewNavigationService.NavigateToLast);

            ReorderViewsCommand = new RelayCommandAsync(ReorderViewsAsync);

            // Root shares the parent's can-execute check, so going to the root is only offered
            // when a parent can be shown.
            NavigateToRootCommand = new RelayCommand(viewNavigationService.ShowRoot, viewNavigationService.CanShowParent);

            NavigateToParentCommand = new RelayCommand(viewNavigationService.ShowParent, viewNavigationService.CanShowParent);

            // GetParent is passed as a delegate, so the parent folder is looked up each time the
            // add button uses it rather than once here.
            AddButtonViewModel = addViewButtonViewModelProvider(GetParent);

            // Seed both visibilities from the current full-screen state before any events are
            // subscribed; the handlers ignore their arguments, so null is fine here.
            // SubscribeToEventsAsync later sets the add button visibility again according to the
            // edit permission.
            IsContextMenuVisible = true;
            HandleFullScreenModeChanged(null, null);
            EvaluateContextMenuVisibility(null, null);
        }

        /// <summary>
        /// Occurs when context menu is generated.
        /// </summary>
        public event EventHandler<ContextMenuCreatedEventArgs> ContextMenuCreated;

        public AddViewButtonViewModel AddButtonViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the command to go to the last View.
        /// </summary>
        public ICommand NavigateToLastCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to go to the first View.
        /// </summary>
        public ICommand NavigateToFirstCommand { get; set; }

        /// <summary>
        /// Gets the command to navigate to a specific view.
        /// </summary>
        public ICommand NavigateCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command to select the next View.
        /// </summary>
        public ICommand NavigateToNextCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to select the previous View.
        /// </summary>
        public ICommand NavigateToPreviousCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to go to the Root View.
        /// </summary>
        public ICommand NavigateToRootCommand { get; set; }

        /// <summary>
        /// Gets or sets the command to go to the Parent View.
        /// </summary>
        public ICommand NavigateToParentCommand { get; set; }

        /// <summary>
        /// Gets the command to reorder views.
        /// </summary>
        public ICommand ReorderViewsCommand { get; private set; }

        /// <summary>
        /// Gets the views.
        /// </summary>
        public ObservableCollection<IViewFrameIconViewModel> Views => viewNavigationService.Views;

        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        public IEnumerable<MenuItemViewModelBase> ContextMenuItems => GetContextMenu();

        /// <summary>
        /// False only in full-screen mode on a single screen; set by EvaluateContextMenuVisibility.
        /// </summary>
        public bool IsContextMenuVisible
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to keep view panel open.
        /// </summary>
        public bool KeepViewPanelOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Collapsed without the edit-views permission; with it, collapsed only while in
        /// full-screen mode.
        /// </summary>
        public Visibility AddViewButtonVisibility
        {
            get { return Get<Visibility>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets a value indicating whether drag and drop is enabled.
        /// </summary>
        public bool IsDragDropEnabled
        {
            // This property always returns true as IsViewNavigationAvailable 
            // should always notify the view even though drag and drop is disabled
            // this is required to close the tree view popup after drop is complete
            get { return true; }
        }

        /// <summary>
        /// Computed on every read and has no setter, so bindings refresh only through
        /// NotifyAllPropertiesChanged on workspace, tree-view setting and full-screen changes.
        /// </summary>
        public bool IsViewNavigationAvailable
        {
            get
            {
                WorkspaceIdentifier selectedWorkspaceId = selectedWorkspaceService.SelectedWorkspace.Identifier;
                return EvaluateIsViewNavigationAvailable(selectedWorkspaceId);
            }
        }

        /// <summary>
        /// Subscribes to VIEMs events.
        /// </summary>
        /// <returns>The task to await.</returns>
        public async Task SubscribeToEventsAsync()
        {
            cameraListPopupService.CameraListPopupStateChanged += OnCameraListStateChanged;

            fullScreenService.FullScreenOpened += EvaluateContextMenuVisibility;
            fullScreenService.FullScreenClosed += EvaluateContextMenuVisibility;

            // The handlers that toggle the add button on full-screen changes are attached only
            // with the edit permission, so without it the button stays collapsed. Subscriptions
            // made before this await stay in place even if the permission check throws.
            bool hasEditViewsPermission = await userPermissionService.CanEditViewsAsync();
            if (hasEditViewsPermission)
            {
                fullScreenService.FullScreenOpened += HandleFullScreenModeChanged;
                fullScreenService.FullScreenClosed += HandleFullScreenModeChanged;

                AddViewButtonVisibility = Visibility.Visible;
            }
            else
            {
                AddViewButtonVisibility = Visibility.Collapsed;
            }

            // Subscribed after the await, so workspace or setting changes made during the
            // permission check are not seen here.
            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;
            generalUserSettings.PropertyChanged += OnGeneralUserSettingsChanged;
        }

        /// <summary>
        /// Unsubscribes from VIEMs events.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            cameraListPopupService.CameraListPopupStateChanged -= OnCameraListStateChanged;

            fullScreenService.FullScreenOpened -= EvaluateContextMenuVisibility;
            fullScreenService.FullScreenClosed -= EvaluateContextMenuVisibility;

            // Removing a handler that was never added does nothing, so this runs the same whether
            // or not the permission branch subscribed them.
            fullScreenService.FullScreenOpened -= HandleFullScreenModeChanged;
            fullScreenService.FullScreenClosed -= HandleFullScreenModeChanged;
            selectedWorkspaceService.SelectedWorkspaceChanged -= OnSelectedWorkspaceChanged;
            generalUserSettings.PropertyChanged -= OnGeneralUserSettingsChanged;
        }

        /// <summary>
        /// Get the parent window so it can be released upon closing.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Kept so that OnCameraListStateChanged reacts only to popups owned by this window.
            owner = Window.GetWindow(View.FindOwner());
        }

        /// <summary>
        /// Reorders the given views.
        /// </summary>
        /// <param name="parameter">The command path and the views to move as parameter</param>
        private Task ReorderViewsAsync(object parameter)
        {
            // The parameter must be a List<object> with at least two entries: [0] is the target
            // icon view model and [1] is true to place the views after it. A non-bool second entry
            // counts as false.
            var list = (List<object>)parameter;
            var targetViewFrame = list[0] as IViewFrameIconViewModel;
            var adjacentAfter = list[1] is bool && ((bool)list[1]);

            return viewNavigationService.ReorderViewsAsync(this, targetViewFrame, adjacentAfter);
        }

        private void NavigateToView(object parameter)
        {
            var viewModel = parameter as ViewFrameIconViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewNavigationService.Navigate(viewModel.LayoutItem);
        }

        private void HandleFullScreenModeChanged(object sender, EventArgs e)
        {
            AddViewButtonVisibility = (!fullScreenService.IsFullScreenMode) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void EvaluateContextMenuVisibility(object sender, EventArgs e)
        {
            // With two or more screens the menu stays available in full screen. The full
            // notification also refreshes IsViewNavigationAvailable, which depends on full-screen
            // mode.
            IsContextMenuVisible = !fullScreenService.IsFullScreenMode || screenService.Screens.Count > 1;
            NotifyAllPropertiesChanged();
        }

        private bool EvaluateIsViewNavigationAvailable(WorkspaceIdentifier selectedWorkspaceId)
        {
            // Available only in LiveView or Recordings, and there only in full screen or with
            // tree-view navigation off. For example, Recordings with tree view on gives false, and
            // the same in full screen gives true.
            return (fullScreenService.IsFullScreenMode && (selectedWorkspaceId == WorkspaceIdentifier.LiveView ||
                    selectedWorkspaceId == WorkspaceIdentifier.Recordings)) || 
                    (!generalUserSettings.IsTreeViewNavigation && 
                     (selectedWorkspaceId == WorkspaceIdentifier.LiveView ||
                     selectedWorkspaceId == WorkspaceIdentifier.Recordings)); 
        }

        private FolderViewFrame GetParent()
        {
            var groupFrame = viewNavigationService.SelectedGroupLayoutItem;
            // Falls back to the root when no group is selected or the selected frame is not a
            // folder.
            return groupFrame?.ViewFrame as FolderViewFrame ??
                   viewNavigationService.RootViewFrame;
        }

        private IEnumerable<MenuItemViewModelBase> GetContextMenu()
        {
            // Every item is cast to MainWindowViewFrameIconViewModel, so any other item type
            // throws. Returns null when no item is flagged as right-clicked.
            MainWindowViewFrameIconViewModel rightClickedViewModel = (MainWindowViewFrameIconViewModel)Views.FirstOrDefault(item => ((MainWindowViewFrameIconViewModel)item).IsRightClicked);
            if (rightClickedViewModel == null)
            {
                return null;
            }
            // Clearing the flag means a later read of ContextMenuItems only finds a newly
            // right-clicked item.
            rightClickedViewModel.IsRightClicked = false;

            IEnumerable<MenuItemViewModelBase> items = rightClickedViewModel.ContextMenuItems;

            // The panel stays open while the menu has items. ViewNavigationContextMenuBehavior
            // opens the menu from this event and clears the flag when the menu closes.
            KeepViewPanelOpen = items.Any();
            ContextMenuCreated?.Invoke(this, new ContextMenuCreatedEventArgs(items.Any()));
            
            return items;
        }

        private void OnSelectedWorkspaceChanged(object sender, WorkspaceChangedEventArgs workspaceChangedEventArgs)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnCameraListStateChanged(object sender, CameraListPopupStateEventArgs e)
        {
            // Only a popup owned by this window and currently open keeps the panel open; any other
            // state sets it to false.
            KeepViewPanelOpen = Equals(owner, e.Owner) && e.IsOpen;
        }

        private void OnGeneralUserSettingsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IGeneralUserSettings.IsTreeViewNavigation))
            {
                NotifyAllPropertiesChanged();
            }
        }
    }
}
