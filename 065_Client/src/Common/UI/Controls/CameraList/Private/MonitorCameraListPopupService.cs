/*
 * Routes camera navigation for a monitor window. The Owner set here is passed on to
 * IMonitorViewNavigationService, so Owner should be set before Navigate for navigation to target
 * that window.
 */
using System.Windows;
using Client.Application.ViewNavigation;
using Client.Common.Cameras.Data;

namespace Client.Common.UI.Controls.CameraList.Private
{
    public class MonitorCameraListPopupService : IMonitorCameraListPopupService
    {
        private readonly IMonitorViewNavigationService monitorViewNavigationService;
        private Window owner;

        public MonitorCameraListPopupService(IMonitorViewNavigationService monitorViewNavigationService)
        {
            this.monitorViewNavigationService = monitorViewNavigationService;
        }

        public Window Owner
        {
            get
            {
                return owner;
            }
            // Each assignment is forwarded at once, so the navigation service always holds the
            // latest owner, null included.
            set
            {
                owner = value;
                monitorViewNavigationService.Owner = owner;
            }
        }

        public void Navigate(CameraModel camera)
        {
            monitorViewNavigationService.Navigate(camera);
        }
    }
}
