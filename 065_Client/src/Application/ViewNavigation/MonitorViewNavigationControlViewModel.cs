/*
 * Supplies the view-navigation panel used for monitors, which forwards almost every command
 * directly to the monitor navigation service and exposes that service's Views collection. The
 * panel cannot add, drag or reorder views. OnLoaded finds the owning window, subscribes the
 * service to its events, gives it that window and starts watching the camera-list popup.
 * OnUnloaded undoes both subscriptions but keeps the stored window.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Common.UI.Controls.CameraList;

namespace Client.Application.ViewNavigation
{
    public class MonitorViewNavigationControlViewModel : ViewModelBase, IViewNavigationControlViewModel
    {
        private readonly IMonitorViewNavigationService monitorViewNavigationService;
        private readonly ICameraListPopupService cameraListPopupService;
        private Window owner;

        public MonitorViewNavigationControlViewModel(IMonitorViewNavigationService monitorViewNavigationService, ICameraListPopupService cameraListPopupService)
        {
            this.monitorViewNavigationService = monitorViewNavigationService;
            this.cameraListPopupService = cameraListPopupService;
            NavigateCommand = new RelayCommand(NavigateToView);
            NavigateToPreviousCommand = new RelayCommand(monitorViewNavigationService.NavigateToPreviousView);
            NavigateToNextCommand = new RelayCommand(monitorViewNavigationService.NavigateToNextView);
            NavigateToFirstCommand = new RelayCommand(monitorViewNavigationService.NavigateToFirst);
            NavigateToLastCommand = new RelayCommand(monitorViewNavigationService.NavigateToLast);
            // Root navigation passes null to ShowRoot and reuses CanShowParent as its can-execute
            // check, so it is disabled whenever the parent command is.
            NavigateToRootCommand = new RelayCommand(() => monitorViewNavigationService.ShowRoot(null), monitorViewNavigationService.CanShowParent);
            NavigateToParentCommand = new RelayCommand(monitorViewNavigationService.ShowParent, monitorViewNavigationService.CanShowParent);
            // The setter is private and this is its only call, so the add-view button stays
            // collapsed.
            AddViewButtonVisibility = Visibility.Collapsed;
        }

        public bool IsDragDropEnabled => false;
        public ICommand NavigateCommand { get; private set; }
        public ICommand NavigateToLastCommand { get; set; }
        public ICommand NavigateToFirstCommand { get; set; }
        public ICommand NavigateToNextCommand { get; set; }
        public ICommand NavigateToPreviousCommand { get; set; }
        public ICommand NavigateToRootCommand { get; set; }
        public ICommand NavigateToParentCommand { get; set; }
        public ICommand ReorderViewsCommand => null;
        public ObservableCollection<IViewFrameIconViewModel> Views => monitorViewNavigationService.Views;

        public Visibility AddViewButtonVisibility
        {
            get { return Get<Visibility>(); }
            private set { Set(value); }
        }

        public bool KeepViewPanelOpen
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Needs View to be attached to a window, which is why this runs at load time rather
            // than in the constructor.
            owner = Window.GetWindow(View.FindOwner());
            monitorViewNavigationService.SubscribeToEvents();
            monitorViewNavigationService.Owner = owner;
            cameraListPopupService.CameraListPopupStateChanged += OnCameraListPopupStateChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            monitorViewNavigationService.UnSubscribeToEvents();
            cameraListPopupService.CameraListPopupStateChanged -= OnCameraListPopupStateChanged;
        }

        private void OnCameraListPopupStateChanged(object sender, Common.UI.Controls.CameraList.CameraListPopupStateEventArgs e)
        {
            // The panel stays open only while a popup belonging to this panel's own window is
            // open; a popup in another window, or a closed popup, sets the flag to false.
            KeepViewPanelOpen = Equals(owner, e.Owner) && e.IsOpen;
        }

        private void NavigateToView(object parameter)
        {
            // The hard cast makes any other parameter type throw InvalidCastException, and a null
            // parameter fails on the LayoutItem access.
            var viewFrame = (IViewFrameIconViewModel) parameter;
            monitorViewNavigationService.Navigate(viewFrame.LayoutItem);
        }
    }
}
