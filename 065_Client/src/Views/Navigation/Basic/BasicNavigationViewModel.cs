/*
 * Coordinates two child navigation view models, one for cameras and one for views, behind a single
 * tab-style interface. IsShowingCameras decides which child is selected and which switch button is
 * enabled. IsViewNavigationEnabled can lock the control onto cameras. A shared Filter is pushed
 * into both children and is saved and cleared while search is closed. Navigation events from the
 * children are subscribed in OnLoaded and removed in OnUnloaded. They are re-raised only when they
 * come from the tab currently shown, and the other child's selection is cleared so only one side
 * keeps a selection.
 */
namespace Client.Views.Navigation.Basic
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Client.Common.Cameras.Data;
    using Client.Views.Data;

    public class BasicNavigationViewModel : ViewModelBase, IBasicNavigationViewModel
    {
        /// <summary>
        /// Holds the filter text while the search box is closed, so reopening search restores it.
        /// </summary>
        private string savedFilter = string.Empty;

        public BasicNavigationViewModel(
            Cameras.ICameraNavigationViewModel cameraNavigationViewModel,
            Views.IViewNavigationViewModel viewNavigationViewModel)
        {
            this.CameraNavigationViewModel = cameraNavigationViewModel;
            this.ViewNavigationViewModel = viewNavigationViewModel;

            // Runs the IsShowingCameras setter, so the views child starts selected and the camera
            // switch button starts enabled.
            this.IsShowingCameras = false;

            this.CloseSearchCommand =
                new RelayCommand(
                    () =>
                    {
                        this.IsSearchOpen = false;
                    });

            this.SwitchNavigationCommand =
                new RelayCommand(() =>
                {
                    this.IsShowingCameras = !this.IsShowingCameras;
                });
        }

        /// <summary>
        /// Subscriptions pass straight through to the views child, so handlers receive that child
        /// as sender.
        /// </summary>
        public event EventHandler NavigateBackRequested
        {
            add
            {
                this.ViewNavigationViewModel.NavigateBackRequested += value;
            }

            remove
            {
                this.ViewNavigationViewModel.NavigateBackRequested -= value;
            }
        }

        public event EventHandler<ViewNavigatedEventArgs> ViewNavigationRequested;

        /// <summary>
        /// One handler is attached to both children, so a double-click in either list reaches the
        /// same subscriber.
        /// </summary>
        public event EventHandler<DoubleClickEventArgs> DoubleClick
        {
            add
            {
                this.ViewNavigationViewModel.DoubleClick += value;
                this.CameraNavigationViewModel.DoubleClick += value;
            }

            remove
            {
                this.ViewNavigationViewModel.DoubleClick -= value;
                this.CameraNavigationViewModel.DoubleClick -= value;
            }
        }

        public event EventHandler<CameraNavigatedEventArgs> CameraNavigationRequested;

        public Views.IViewNavigationViewModel ViewNavigationViewModel { get; set; }

        public Cameras.ICameraNavigationViewModel CameraNavigationViewModel { get; set; }

        public ICommand SwitchNavigationCommand { get; }

        public ICommand CloseSearchCommand { get; }

        public bool IsSearchOpen
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                // The old state is read before Set so that only real open or close transitions
                // touch the filter.
                var wasSearchOpen = this.IsSearchOpen;

                this.Set(value);

                if (wasSearchOpen && !value)
                {
                    // Closing with Filter "abc" stores "abc" and pushes an empty filter to both
                    // children; reopening pushes "abc" back.
                    this.savedFilter = this.Filter;
                    this.Filter = string.Empty;
                }
                else if (!wasSearchOpen && value)
                {
                    this.Filter = this.savedFilter;
                }
            }
        }

        public bool IsCameraButtonEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsViewButtonEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsShowingCameras
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);

                // The shown tab's switch button is disabled and the other is enabled, so the user
                // can only switch away from the current tab.
                this.CameraNavigationViewModel.IsSelected = value;
                this.ViewNavigationViewModel.IsSelected = !value;
                this.IsCameraButtonEnabled = !value;
                this.IsViewButtonEnabled = value;
            }
        }

        public bool IsViewNavigationEnabled
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);

                if (value)
                {
                    this.IsCameraButtonEnabled = !this.IsShowingCameras;
                    this.IsViewButtonEnabled = this.IsShowingCameras;
                }
                else
                {
                    // Writes the backing value directly instead of calling the IsShowingCameras
                    // setter, which would re-enable the views button; here both buttons stay
                    // disabled while cameras stay selected.
                    this.Set(true, nameof(this.IsShowingCameras));
                    this.CameraNavigationViewModel.IsSelected = true;
                    this.ViewNavigationViewModel.IsSelected = false;
                    this.IsCameraButtonEnabled = false;
                    this.IsViewButtonEnabled = false;
                }
            }
        }

        public string Filter
        {
            get { return this.Get<string>(); }
            set
            {
                this.Set(value);
                this.CameraNavigationViewModel.Filter = value;
                this.ViewNavigationViewModel.Filter = value;
            }
        }

        public ViewItemModel RootItem
        {
            get { return this.ViewNavigationViewModel.RootItem; }
            set { this.ViewNavigationViewModel.RootItem = value; }
        }

        public IConcurrentObservableCollection<CameraItemModel> Cameras
        {
            get { return this.CameraNavigationViewModel.Cameras; }
            set { this.CameraNavigationViewModel.Cameras = value; }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            this.CameraNavigationViewModel.NavigationRequested += this.OnCameraNavigationRequested;
            this.ViewNavigationViewModel.NavigationRequested += this.OnViewNavigationRequested;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            this.CameraNavigationViewModel.NavigationRequested -= this.OnCameraNavigationRequested;
            this.ViewNavigationViewModel.NavigationRequested -= this.OnViewNavigationRequested;
        }

        public void SetViewSelection(LayoutItem item)
        {
            // View selections are ignored while view navigation is disabled; otherwise the views
            // tab is brought forward.
            if (!this.IsViewNavigationEnabled)
            {
                return;
            }

            this.ViewNavigationViewModel.SetSelection(item);
            this.IsShowingCameras = false;
        }

        /// <summary>
        /// Routes to whichever tab is shown; with cameras hidden and view navigation disabled,
        /// nothing happens.
        /// </summary>
        public void SelectNext()
        {
            if (this.IsShowingCameras)
            {
                this.CameraNavigationViewModel.SelectNext();
            }
            else if (this.IsViewNavigationEnabled)
            {
                this.ViewNavigationViewModel.SelectNext();
            }
        }

        public void SelectPrevious()
        {
            if (this.IsShowingCameras)
            {
                this.CameraNavigationViewModel.SelectPrevious();
            }
            else if (this.IsViewNavigationEnabled)
            {
                this.ViewNavigationViewModel.SelectPrevious();
            }
        }

        public void SetCameraSelection(CameraModel item)
        {
            // The camera selection always updates, but the tab switches to cameras only while view
            // navigation is enabled.
            this.CameraNavigationViewModel.SetSelection(item);

            if (this.IsViewNavigationEnabled)
            {
                this.IsShowingCameras = true;
            }
        }

        private void OnViewNavigationRequested(object sender, ViewNavigatedEventArgs e)
        {
            // Only a view navigation made while the views tab is active and enabled is forwarded.
            if (this.IsShowingCameras || !this.IsViewNavigationEnabled)
            {
                return;
            }

            // Clearing the camera selection keeps one side selected at a time.
            this.CameraNavigationViewModel.ClearSelection();
            // Re-raised with this view model as sender, whereas camera requests below keep the
            // child's original sender.
            this.ViewNavigationRequested?.Invoke(this, e);
        }

        private void OnCameraNavigationRequested(object sender, CameraNavigatedEventArgs e)
        {
            if (!this.IsShowingCameras)
            {
                return;
            }

            // Clears the views child's navigation state before forwarding.
            this.ViewNavigationViewModel.ClearNavigation();
            this.CameraNavigationRequested?.Invoke(sender, e);
        }
    }
}
