/*
 * Wraps a camera for the navigation list, holding its selection flags and a tooltip built by the
 * supplied factory. Each time the view model is loaded, it asks the poster frame service to
 * refresh that camera's snapshot. Filtering matches on the camera name only.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.CustomToolTip;

namespace Client.Views.Navigation
{
    public class CameraItemViewModel : ViewModelBase, IFilterable
    {
        private readonly IPosterFrameService posterFrameService;

        public CameraItemViewModel(IPosterFrameService posterFrameService, Func<CameraModel, ICameraToolTipViewModel> toolTipProvider, CameraModel camera)
        {
            this.posterFrameService = posterFrameService;
            Camera = camera;
            // The tooltip is built once from the constructor's camera, and Camera has a private
            // setter, so the two stay matched.
            ToolTip = toolTipProvider(camera);
        }

        public CameraModel Camera
        {
            get { return Get<CameraModel>(); }
            private set { Set(value); }
        }

        public bool IsMultiSelected
        {
            get {return Get<bool>(); }
            set {Set(value); }
        }
        public bool IsSelected
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICameraToolTipViewModel ToolTip
        {
            get { return Get<ICameraToolTipViewModel>(); }
            set { Set(value); }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            posterFrameService.UpdateCameraSnapshot(Camera);
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Camera.Name };
        }
    }
}
