/*
 * Holds the camera list, its selection and the scroll and navigation targets for the camera tab.
 * Selection changes are queued onto the UI thread through the dispatcher service, while
 * ScrollToCamera and NavigateToCamera are set right away on the calling thread. Setting
 * NavigateToCamera to a camera raises NavigationRequested, so stepping with SelectNext or
 * SelectPrevious both selects and navigates, while SetSelection only selects and scrolls.
 * Double-clicks reported by the view are re-raised through DoubleClick.
 */
namespace Client.Views.Navigation.Tree.Cameras
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.Cameras.Data;
    using Client.Properties;

    public class CameraNavigationViewModel : ViewModelBase, ICameraNavigationViewModel, ISidebarNavigationTab
    {
        private readonly IDispatcherService dispatcherService;

        public CameraNavigationViewModel(IDispatcherService dispatcherService)
        {
            this.dispatcherService = dispatcherService;

            this.SelectedItems = new ObservableCollection<object>();
            this.Name = Resources.Cameras;
        }

        public event EventHandler<CameraNavigatedEventArgs> NavigationRequested;

        public event EventHandler<DoubleClickEventArgs> DoubleClick;

        public ServerId? FilterOnServerId { get; set; }

        public string Name
        {
            get { return this.Get<string>(); }
            set { this.Set(value); }
        }

        public string AutomationId
        {
            get { return "cameras_tab"; }
        }

        public bool IsBeta
        {
            get { return false; }
        }

        public IConcurrentObservableCollection<CameraItemModel> Cameras
        {
            get { return this.Get<IConcurrentObservableCollection<CameraItemModel>>(); }
            set { this.Set(value); }
        }

        public ObservableCollection<object> SelectedItems
        {
            get { return this.Get<ObservableCollection<object>>(); }
            set { this.Set(value); }
        }

        public CameraItemModel NavigateToCamera
        {
            get
            {
                return this.Get<CameraItemModel>();
            }

            // Navigation is requested on every non-null assignment, even if the same camera is
            // assigned again; null only clears the value.
            set
            {
                this.Set(value);

                if (value != null)
                {
                    var handler = this.NavigationRequested;
                    if (handler != null)
                    {
                        handler(this, new CameraNavigatedEventArgs(value.Camera));
                    }
                }
            }
        }

        public CameraItemModel ScrollToCamera
        {
            get { return this.Get<CameraItemModel>(); }
            set { this.Set(value); }
        }

        public string Filter
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        public void SetSelection(CameraModel item)
        {
            // Cameras are matched on both Id and ServerId, so the same Id on two servers stays
            // distinct.
            var cameraItem =
                this.Cameras.FirstOrDefault(
                    c => c.Camera.Id == item.Id && c.Camera.ServerId == item.ServerId);

            // A missing camera, or one that is already the sole selection, leaves selection and
            // scroll target unchanged.
            if (cameraItem != null
                && (this.SelectedItems.Count != 1 || !this.SelectedItems.Contains(cameraItem)))
            {
                this.dispatcherService.DispatchOnUIThread(() =>
                {
                    this.SelectedItems.Clear();
                    this.SelectedItems.Add(cameraItem);
                });

                this.ScrollToCamera = cameraItem;
            }
        }

        public void SelectNext()
        {
            // Stepping uses name order, regardless of the collection's own order.
            var cameras = this.Cameras.OrderBy(c => c.Camera.Name).ToList();
            var selectedCamera = this.SelectedItems.FirstOrDefault();

            CameraItemModel nextCamera;
            if (selectedCamera == null)
            {
                nextCamera = cameras.FirstOrDefault();
            }
            else
            {
                // A selected item not in the list gives IndexOf -1, so the next index is 0 and the
                // first camera is chosen.
                var indexOfSelected = cameras.IndexOf((CameraItemModel)selectedCamera);
                var nextCameraIndex = indexOfSelected + 1;
                // The modulo wraps the end around: with 3 cameras and index 2 selected, 3 % 3 = 0
                // picks the first. An empty list yields null.
                nextCamera = cameras.Count == 0 ? null : cameras[nextCameraIndex % cameras.Count];
            }

            // The selection update is queued for the UI thread, so it may land after the scroll
            // and navigate assignments below.
            this.dispatcherService.DispatchOnUIThread(() =>
                {
                    this.SelectedItems.Clear();
                    this.SelectedItems.Add(nextCamera);
                });

            this.ScrollToCamera = nextCamera;
            // A null result (empty list) raises no navigation event.
            this.NavigateToCamera = nextCamera;
        }

        public void SelectPrevious()
        {
            var cameras = this.Cameras.OrderBy(c => c.Camera.Name).ToList();
            var selectedCamera = this.SelectedItems.FirstOrDefault();

            CameraItemModel previousCamera;
            if (selectedCamera == null)
            {
                // With nothing selected, stepping backwards starts from the last camera by name.
                previousCamera = cameras.LastOrDefault();
            }
            else
            {
                var indexOfSelected = cameras.IndexOf((CameraItemModel)selectedCamera);
                var nextCameraIndex = indexOfSelected - 1;
                if (nextCameraIndex < 0)
                {
                    // Index 0 steps to -1 and wraps to Count - 1; an item not in the list (IndexOf
                    // -1) gives -2 and also wraps to the last camera.
                    nextCameraIndex = cameras.Count - 1;
                }

                // The Count check comes after the wrap, so an empty list yields null instead of
                // indexing at -1.
                previousCamera = cameras.Count == 0 ? null : cameras[nextCameraIndex];
            }

            this.dispatcherService.DispatchOnUIThread(() =>
                {
                    this.SelectedItems.Clear();
                    this.SelectedItems.Add(previousCamera);
                });

            this.ScrollToCamera = previousCamera;
            this.NavigateToCamera = previousCamera;
        }

        public void ClearSelection()
        {
            this.dispatcherService.DispatchOnUIThread(() => this.SelectedItems.Clear());
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Re-raises change notifications for all properties so bindings refresh when the view
            // loads.
            this.NotifyAllPropertiesChanged();
        }

        /// <summary>
        /// Called by DoubleClickBehavior with either the clicked camera or the current selection.
        /// </summary>
        internal void OnDoubleClick(System.Collections.Generic.IEnumerable<CameraItemModel> items)
        {
            this.DoubleClick?.Invoke(this, new DoubleClickEventArgs(items));
        }
    }
}
