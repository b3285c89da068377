/*
 * Reacts to servers being added or removed. Once camera data has been flushed for all servers, it
 * checks whether any cameras exist and opens the add-devices page when there are none.
 * StartListeningForServerEvents and StopListeningForServerEvents attach and detach the two server
 * handlers. The camera check runs on the UI thread; while flushing is still incomplete, it
 * subscribes to flush events and repeats the test on each flush until all servers are flushed.
 */
namespace Client.Application.LogOn.Services
{
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.UIDispatcher;
    using Client.Common.Cache;
    using Client.Common.Cache.Cameras;
    using Client.Common.LicenseHandling;
    using Client.Configuration.Tab;
    using CA.Core.FeatureToggling;
    using System.Windows.Threading;

    public class AcsPostLogOnService : IPostLogOnService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IServerInformationService serverInformationService;
        private readonly IConfigurationPageService configurationPageService;
        private readonly ILicenseMessageService licenseMessageService;

        public AcsPostLogOnService(IDispatcherService dispatcherService,
            ICameraCacheService cameraCacheService,
            IServerInformationService serverInformationService,
            IConfigurationPageService configurationPageService,
            ILicenseMessageService licenseMessageService)
        {
            this.dispatcherService = dispatcherService;
            this.cameraCacheService = cameraCacheService;
            this.serverInformationService = serverInformationService;
            this.configurationPageService = configurationPageService;
            this.licenseMessageService = licenseMessageService;
        }

        public void StartListeningForServerEvents()
        {
            this.serverInformationService.ServerAdded += this.HandleServerAdded;
            this.serverInformationService.ServerRemoved += this.HandleServerRemoved;
        }

        public void StopListeningForServerEvents()
        {
            this.serverInformationService.ServerAdded -= this.HandleServerAdded;
            this.serverInformationService.ServerRemoved -= this.HandleServerRemoved;
            Log.Debug("Stopped listening for server events");
        }

        private void GoToAddCamerasIfNoCameras()
        {
            // Detaching first keeps a repeated call, for example when two servers are added in a
            // row, from leaving the flush handler attached twice.
            this.cameraCacheService.FlushPerformed -= this.CameraCacheServiceOnFlushPerformed;
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // If every server is flushed and the camera list is empty, the page opens right
                // away; if cameras are present, nothing happens.
                if (this.cameraCacheService.IsAllServersFlushed())
                {
                    if (!this.cameraCacheService.CameraList.Any())
                    {
                        this.NavigateToTab();
                    }
                }
                else
                {
                    this.cameraCacheService.FlushPerformed += this.CameraCacheServiceOnFlushPerformed;
                }
            }, DispatcherPriority.Normal);
        }
        private void CameraCacheServiceOnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // A flush that leaves some servers unflushed keeps the handler attached; only the
            // flush that completes all servers detaches it.
            if (!this.cameraCacheService.IsAllServersFlushed())
            {
                return;
            }

            this.cameraCacheService.FlushPerformed -= this.CameraCacheServiceOnFlushPerformed;

            if (!this.cameraCacheService.CameraList.Any())
            {
                // Navigation is dispatched to the UI thread at Normal priority, the same as the
                // direct path above.
                this.dispatcherService.BeginDispatchOnUIThread(this.NavigateToTab, DispatcherPriority.Normal);
            }
        }

        private void NavigateToTab()
        {
            this.configurationPageService.ShowAddDevicesPage();
        }

        private void HandleServerAdded(object sender, ServersChangedEventArgs e)
        {
            // License nagging starts for each added server unless the ACSP development feature is
            // on.
            if (!DevelopmentFeatures.ACSP)
            {
                this.licenseMessageService.StartNagging();
            }

            this.GoToAddCamerasIfNoCameras();
        }

        private void HandleServerRemoved(object sender, ServersChangedEventArgs e)
        {
            // After the last server is removed there is nothing to check, so no navigation
            // happens.
            if (!this.serverInformationService.HasAnyServer)
            {
                return;
            }

            this.GoToAddCamerasIfNoCameras();
        }
    }
}
