/*
 * Wraps one camera as a selectable, filterable item for navigation lists. The constructor stores
 * the camera and builds its tooltip through the supplied factory. ServerName is not stored: it is
 * worked out on each read from the tooltip and the server-information service, so
 * RefreshServerName must be called to make bindings read it again after either of those changes.
 * Filtering matches on the camera name and that server name.
 */
namespace Client.Views.Navigation
{
    using System;
    using System.ComponentModel;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cameras.Data;
    using Client.Common.Snapshots;
    using Client.Common.UI.Controls.CustomToolTip;

    public class CameraItemModel : Notifier, IFilterable
    {
        private readonly IPosterFrameService posterFrameService;
        private readonly IServerInformationService serverInformationService;

        public CameraItemModel(IPosterFrameService posterFrameService,
                               Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
                               IServerInformationService serverInformationService,
                               CameraModel camera)
        {
            this.posterFrameService = posterFrameService;
            this.serverInformationService = serverInformationService;
            Camera = camera;
            ToolTip = toolTipProvider(camera);
        }

        public CameraModel Camera
        {
            get => Get<CameraModel>();
            private set => Set(value);
        }

        public bool IsMultiSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsNavigatedTo
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string ServerName
        {
            get
            {
                // Server names are shown only when more than one server is connected. With a
                // single server this returns null, so filtering then sees only the camera name.
                if (!serverInformationService.HasMoreThanOneServer)
                {
                    return null;
                }

                var serverName = ToolTip.ServerName;
                // An empty server name from the tooltip is turned into null, so callers need only
                // one check.
                return !string.IsNullOrEmpty(serverName)
                           ? serverName
                           : null;
            }
        }

        public ICameraToolTipViewModel ToolTip
        {
            get => Get<ICameraToolTipViewModel>();
            set => Set(value);
        }

        public void UpdateSnapshot()
        {
            // A snapshot is requested only once. A camera that already has one is left as it is.
            if (Camera.Snapshot != null)
            {
                return;
            }

            posterFrameService.UpdateCameraSnapshot(Camera);
        }

        public void RefreshServerName()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ServerName)));
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Camera.Name, ServerName };
        }
    }
}
