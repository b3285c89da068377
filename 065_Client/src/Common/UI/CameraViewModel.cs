using System;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.CustomToolTip;

namespace Client.Common.UI
{
    /// <summary>
    /// A camera row of the camera lists (configuration pages, camera caches): the camera, its check box, whether its
    /// configuration is loaded, its tool tip and poster frame. Search matches the camera name and its server's name.
    /// </summary>
    public class CameraViewModel : ViewModelBase, IFilterable
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IPosterFrameService posterFrameService;
        private readonly Func<CameraModel, ICameraToolTipViewModel> toolTipProvider;
        private ICameraToolTipViewModel toolTip;

        public CameraViewModel(
            IServerInformationService serverInformationService,
            IPosterFrameService posterFrameService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            CameraModel camera)
        {
            this.serverInformationService = serverInformationService;
            this.posterFrameService = posterFrameService;
            this.toolTipProvider = toolTipProvider;
            Camera = camera;
        }

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            private set => Set(value);
        }

        public bool IsChecked
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsReadyForConfiguration
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICameraToolTipViewModel ToolTip => toolTip ??= toolTipProvider?.Invoke(Camera);

        public PosterFrame PosterFrame => posterFrameService?.GetCachedPosterFrame(Camera);

        /// <summary>
        /// Takes the camera and check state of a freshly loaded row; the rows of a page copy their own values after this.
        /// </summary>
        public virtual void UpdateFrom(CameraViewModel source)
        {
            Camera = source.Camera;
            IsChecked = source.IsChecked;
        }

        public virtual object[] GetFilterableObjects()
        {
            var server = serverInformationService?.TryGetServerInformation(Camera.ServerId);
            return new object[] { Camera.Name, server?.Name };
        }
    }
}
