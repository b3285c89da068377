/*
 * Map item for a camera. It reads the camera from the layout item's camera view frame and derives
 * the display name, tooltip and status flag from it. Each property is computed again on every
 * read. When no camera is found, the name falls back to a resource string and the tooltip falls
 * back to that name.
 */
using System.Globalization;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class CameraMapItemViewModel : MapItemViewModelBase
    {
        private readonly IServerInformationService serverInformationService;

        public CameraMapItemViewModel(LayoutItemDO layoutItem, IViewFrameViewModel parentViewModel, IViewPageViewModel viewPageViewModel, IViewFrameViewModelProvider viewFrameViewModelProvider,
            IMapItemContextMenuService mapItemContextMenuService, IServerInformationService serverInformationService)
            : base(layoutItem, parentViewModel, viewPageViewModel, viewFrameViewModelProvider, mapItemContextMenuService)
        {
            this.serverInformationService = serverInformationService;
        }

        public CameraViewFrameDO ViewFrame
        {
            get { return (CameraViewFrameDO) base.ViewFrame; }
        }

        public override string Name
        {
            get
            {
                if (Camera != null)
                {
                    // Underscores are doubled because WPF access text reads a single underscore as
                    // an access-key marker; for example "Cam_1" becomes "Cam__1" and is displayed
                    // as "Cam_1".
                    return Camera.Name.Replace("_", "__");
                }
                return Resources.Views_CameraNotFound;
            }
        }

        public string Tooltip
        {
            get { return GetToolTip(); }
        }

        /// <summary>
        /// Gets whether the camera status is OK. 
        /// </summary>
        public bool IsCameraStatusOk
        {
            // False when there is no camera, when the device network status is anything other than
            // Ok, or when the camera is disabled.
            get { return Camera != null && Camera.Device.NetworkStatus == NetworkStatus.Ok && Camera.IsEnabled; }
        }

        private CameraDO Camera
        {
            // Null when ViewFrame is null or the frame has no camera info; every other member
            // checks this for null before using it.
            get { return ViewFrame != null ? ViewFrame.CameraInfo : null; }
        }

        private string GetToolTip()
        {
            var serverName = GetServerName();

            // The server name is added only when there is more than one server and the name is not
            // empty; otherwise the tooltip is just Name.
            if (serverInformationService.HasMoreThanOneServer && !string.IsNullOrEmpty(serverName))
            {
                return string.Format(CultureInfo.CurrentCulture, Resources.ViewFrameControl_CameraAtServer, Name, serverName);
            }
            return Name;
        }

        private string GetServerName()
        {
            if (Camera == null)
            {
                return string.Empty;
            }
            // A null result gives an empty name, which GetToolTip treats as having no server to
            // show.
            var serverInformation = serverInformationService.TryGetServerInformation(Camera.ServerId);
            if (serverInformation == null)
            {
                return string.Empty;
            }
            return serverInformation.Name;
        }
    }
}
