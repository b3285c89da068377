/*
 * Backs one camera entry in a navigation tree, turning mouse clicks into selection changes and
 * navigation requests and keeping its selection in step with the view shown elsewhere. Clicks
 * arrive through LeftMouseUpCommand, which reads the IsCtrlPressed and IsShiftPressed flags that
 * the view sets beforehand. It reports selections, right-clicks and Shift-clicks to the shared
 * multi-selection service. Between Initialize and Uninitialize it listens to the navigation
 * service, so that navigating to this camera selects the item and navigating anywhere else
 * deselects it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.ViewNavigation.Commands;
using Client.Application.Workspace;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.LiveView.Views;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView;

namespace Client.Application.ViewNavigation
{
    public class CameraIconViewModel : SelectableItemViewModelBase, ICameraIconViewModel
    {
        private readonly IViewNavigationService viewNavigationService;
        private readonly IViewContextMenuService viewContextMenuService;
        private readonly IMultiSelectionService multiSelectionService;
        private readonly ObservableCollection<IFilterableTreeViewItem> children = new ObservableCollection<IFilterableTreeViewItem>();

        public CameraIconViewModel(CameraModel camera,
                                   IViewNavigationService viewNavigationService,
                                   IViewContextMenuService viewContextMenuService,
                                   IMultiSelectionService multiSelectionService,
                                   Func<CameraModel, ICameraToolTipViewModel> toolTipProvider)
        {
            this.viewNavigationService = viewNavigationService;
            this.viewContextMenuService = viewContextMenuService;
            this.multiSelectionService = multiSelectionService;
            Camera = camera;
            LeftMouseUpCommand = new RelayCommand(LeftMouseUp);
            ToolTipViewModel = toolTipProvider.Invoke(camera);
        }

        public ICommand LeftMouseUpCommand { get; set; }
        public CameraModel Camera { get; }
        /// <summary>
        /// Each read builds a new layout item around a new view frame, so two reads never return
        /// the same instance.
        /// </summary>
        public LayoutItem LayoutItem => CreateDummyLayoutItem();
        /// <summary>
        /// Each read builds a new CameraViewFrame from Camera; it needs a non-null Camera, because
        /// ServerId and Name are read without a null check.
        /// </summary>
        public ViewFrame ViewFrame => CreateDummyViewFrame();
        public string Name => Camera?.Name;
        public string ToolTip => Camera?.Name;
        public GridIconControlViewModel GridIconControlViewModel { get; }
        public ICameraToolTipViewModel ToolTipViewModel { get; }

        public bool IsCtrlPressed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsShiftPressed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Reading this property has a side effect: it first raises the service's right-click event
        /// for this item, then builds fresh menu items on every read.
        /// </summary>
        public IEnumerable<MenuItemViewModelBase> ContextMenuItems
        {
            get
            {
                multiSelectionService.RightClickedCamera(this);
                return viewContextMenuService.CreateMenuItems(Camera, CreateCommandOptions());
            }
        }

        public ObservableCollection<IFilterableTreeViewItem> Children => children;


        public bool IsExpanded { get; set; }
        public bool IsExcluded { get; set; }

        /// <summary>
        /// Must be paired with Uninitialize, because the service event keeps this item referenced.
        /// An item that is already selected is recorded here, since IsSelectedChanged fires only on
        /// later changes.
        /// </summary>
        public void Initialize()
        {
            viewNavigationService.ViewNavigated += OnViewNavigated;
            IsSelectedChanged += OnSelectionChanged;

            if (IsSelected)
            {
                multiSelectionService.LastSelectedCamera = this;
            }
        }

        public void Uninitialize()
        {
            viewNavigationService.ViewNavigated -= OnViewNavigated;
            IsSelectedChanged -= OnSelectionChanged;
        }

        /// <summary>
        /// Filtering matches on the camera name only, which is null when Camera is null.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { Name };
        }

        /// <summary>
        /// Clears the selection of an excluded item but never selects anything.
        /// </summary>
        public void UpdateSelection()
        {
            if (IsExcluded)
            {
                IsSelected = false;
            }
        }

        /// <summary>
        /// Excluded items ignore this call, so navigation and clicks cannot select them; setting
        /// IsSelected directly bypasses the check.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            if (!IsExcluded)
            {
                IsSelected = isSelected;
            }
        }

        private ViewFrame CreateDummyViewFrame()
        {
            return new CameraViewFrame(Camera.ServerId) { Camera = Camera, Name = Camera.Name };
        }

        private LayoutItem CreateDummyLayoutItem()
        {
            return new ViewGroupLayoutItem(CreateDummyViewFrame(), true, 0);
        }

        /// <summary>
        /// Runs on every navigation, not only on navigation to this camera, so every camera item in
        /// the tree updates at once.
        /// </summary>
        private void OnViewNavigated(object sender, ViewNavigatedEventArgs e)
        {
            if (e.LayoutItem == null)
            {
                Log.Info("LayoutItem does not exist.");
                return;
            }

            CameraViewFrame viewFrame = e.LayoutItem.ViewFrame as CameraViewFrame;
            // Frames that are not camera frames, and items with no camera, yield false, so
            // navigating to a non-camera view deselects the item.
            bool isSelected = Camera != null && object.Equals(viewFrame?.Camera, Camera);
            SetSelection(isSelected);
        }

        private CommandOptions CreateCommandOptions()
        {
            // Without a running WPF Application the menu commands get a null owner window.
            Window owner = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.MainWindow;
            return new CommandOptions(owner, this, null);
        }

        /// <summary>
        /// Ctrl takes priority over Shift: Ctrl+Shift on a selected item deselects it, and on an
        /// unselected item selects it without a Shift-click. For example, an unselected item
        /// clicked with no modifiers is selected and navigated to, while a selected item clicked
        /// with Ctrl is only deselected.
        /// </summary>
        private void LeftMouseUp()
        {
            CameraModel camertoBeNavigated = null;
            if (IsSelected && IsCtrlPressed)//Ctrl is pressed and camera is seleted -> DeSelect the camera
            {
                SetSelection(false);
            }
            else if (IsSelected && !IsCtrlPressed && !IsShiftPressed)// Only camera is selected.
            {
                camertoBeNavigated = Camera;
            }
            else if (!IsSelected && !IsCtrlPressed && !IsShiftPressed)// Camera is not seleted, select single camera 
            {
                SetSelection(true);
                camertoBeNavigated = Camera;
            }
            //Ctrl is pressed and Camera is not selected, Multi selection going on.
            else if (!IsSelected && IsCtrlPressed)
            {
                //Select the camera.
                SetSelection(true);
            }
            //Shift is pressed.
            else if (IsShiftPressed)
            {
                // Reached only with Shift and without Ctrl, whether or not the item is selected;
                // the range selection is left to subscribers of the service event.
                multiSelectionService.ShiftClicked(this);
            }
            if (camertoBeNavigated != null)
            {
                // The local variable only marks that navigation is wanted; the navigation target
                // is always this item's Camera.
                viewNavigationService.Navigate(Camera);
            }
        }

        /// <summary>
        /// Deselection leaves LastSelectedCamera unchanged, so it can still point to an item that
        /// is no longer selected.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectedStateChangedEventArgs e)
        {
            if (IsSelected)
            {
                multiSelectionService.LastSelectedCamera = this;
            }
        }
    }
}
