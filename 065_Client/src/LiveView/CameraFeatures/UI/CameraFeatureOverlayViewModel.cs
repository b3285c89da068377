/*
 * Holds the feature menu and the device replies shown over a camera view. Either the old or the
 * new feature service is injected, and the other field stays null. Loading subscribes to that
 * service's ResponseRetrieved, unloading unsubscribes, and each reply is appended to Responses
 * until RemoveResponse takes it out. Features and HasFeatures are only set from outside this
 * class.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.LiveView.Views.UI;
using Client.Views.Cameras;
using System.Collections.Generic;

namespace Client.LiveView.CameraFeatures.UI
{
    public class CameraFeatureOverlayViewModel : ViewModelBase
    {
        /// <summary>
        /// Only one of the two service fields is set, depending on which constructor ran; each
        /// handler below checks its field for null.
        /// </summary>
        private readonly IOldCameraFeatureService oldCameraFeatureService;
        private readonly ICameraFeatureService cameraFeatureService;

        public CameraFeatureOverlayViewModel(IOldCameraFeatureService oldCameraFeatureService)
        {
            this.oldCameraFeatureService = oldCameraFeatureService;
            Features = new ConcurrentObservableCollection<MenuItemViewModelBase> { IsBatched = false };
            Responses = new ConcurrentObservableCollection<CameraFeatureResponse> { IsBatched = false };
            IsOpen = false;
        }

        public CameraFeatureOverlayViewModel(ICameraFeatureService cameraFeatureService)
        {
            this.cameraFeatureService = cameraFeatureService;
            Features = new ConcurrentObservableCollection<MenuItemViewModelBase> { IsBatched = false };
            Responses = new ConcurrentObservableCollection<CameraFeatureResponse> { IsBatched = false };
            IsOpen = false;
        }

        public bool IsOpen { get { return Get<bool>(); } set { Set(value); } }
        public IConcurrentObservableCollection<CameraFeatureResponse> Responses { get { return Get<IConcurrentObservableCollection<CameraFeatureResponse>>(); } set { Set(value); } }
        public IConcurrentObservableCollection<MenuItemViewModelBase> Features { get { return Get<IConcurrentObservableCollection<MenuItemViewModelBase>>(); } set { Set(value); } }

        public bool HasFeatures { get { return Get<bool>(); } set { Set(value); } }

        /// <summary>
        /// A null response is ignored; otherwise the matching entry is removed from the shown list.
        /// </summary>
        public void RemoveResponse(CameraFeatureResponse response)
        {
            if (response == null)
            {
                return;
            }

            Responses.Remove(response);
        }

        /// <summary>
        /// The subscription lives only while the view is loaded, so replies that arrive while it is
        /// unloaded are not collected.
        /// </summary>
        public override void OnLoaded()
        {
            if (oldCameraFeatureService != null)
            {
                oldCameraFeatureService.ResponseRetrieved += OnResponseRetrieved;
            }
            if (cameraFeatureService != null)
            {
                cameraFeatureService.ResponseRetrieved += OnResponseRetrieved;
            }
            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            if (oldCameraFeatureService != null)
            {
                oldCameraFeatureService.ResponseRetrieved -= OnResponseRetrieved;
            }
            if (cameraFeatureService != null)
            {
                cameraFeatureService.ResponseRetrieved -= OnResponseRetrieved;
            }
            base.OnUnloaded();
        }

        private void OnResponseRetrieved(object sender, CameraFeatureResponseEventArgs e)
        {
            // No check for duplicates: two equal replies show as two entries.
            Responses.Add(e.Response);
        }
    }
}
