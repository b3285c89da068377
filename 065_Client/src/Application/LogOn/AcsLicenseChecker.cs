/*
 * Decides during log-on whether the client may continue given the server's license state.
 * CheckHasLicenseAsync hands the work to the dispatcher service's UI-thread dispatch. The internal
 * check fetches the license status, converts it to a domain object and shows the license window
 * before deciding. A server that cannot be reached gets a message box and a false result. When the
 * converted license mode no longer matches the fetched one, the server's user permission cache is
 * flushed and its status reread before licenseStartCheck makes the final decision.
 */
using System;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Client.Application.ApplicationWindow;
using Client.Application.LogOn.Private;
using Client.Configuration.Server.License;
using Client.Configuration.Server.License.Data;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Video.Licensing;
using Client.Common.Cache;

namespace Client.Application.LogOn
{
    /// <summary>
    /// An implementation of ILicenseChecker used by ACS.
    /// </summary>
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsLicenseChecker : ILicenseChecker
    {
        private readonly ICacheService cacheService;
        private readonly IViewService viewService;
        private readonly ILicensingFacade licensingFacade;
        private readonly ILicenseStartCheck licenseStartCheck;
        /// <summary>
        /// Lazy, so the main window view model is only resolved on first use, as the owner of the
        /// license window or the message box.
        /// </summary>
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;
        private readonly IDispatcherService dispatcherService;

        public AcsLicenseChecker(
            ICacheService cacheService,
            IViewService viewService,
            ILicensingFacade licensingFacade,
            ILicenseStartCheck licenseStartCheck,
            Lazy<IAcsMainWindowViewModel> mainWindowViewModel,
            IDispatcherService dispatcherService)
        {
            this.cacheService = cacheService;
            this.viewService = viewService;
            this.licensingFacade = licensingFacade;
            this.licenseStartCheck = licenseStartCheck;
            this.mainWindowViewModel = mainWindowViewModel;
            this.dispatcherService = dispatcherService;
        }

        public async Task<bool> CheckHasLicenseAsync(LogOnResult logOnResult)
        {
            // The license window and the message box are both shown from inside this dispatched
            // call.
            return await dispatcherService.DispatchOnUIThread(() => CheckLicenseInternalAsync(logOnResult));
        }

        private async Task<bool> CheckLicenseInternalAsync(LogOnResult logOnResult)
        {
            LicenseStatusDto licenseStatusDto;
            try
            {
                // Only CommunicationException is caught below; any other failure propagates to the
                // caller of CheckHasLicenseAsync.
                licenseStatusDto = await licensingFacade.GetLicenseStatusAsync(logOnResult.ServerId, System.Threading.CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn("Could not contact server {0}", e);
                ShowCommunicationErrorMessage();

                return false;
            }
            
            LicenseStatusDO licenseStatusDO = DtoDOConverter.ConvertToDO(licenseStatusDto);

            // The same licenseStatusDO instance is passed to the window and then tested, so the
            // mode checks below see its state once the window has been awaited.
            await licenseStartCheck.ShowLicenseWindowAsync(mainWindowViewModel.Value, logOnResult, licenseStatusDO);

            if (licenseStatusDO.LicenseMode == LicenseModeDto.NotSelected)
            {
                Log.Info("License mode not selected.");
                return false;
            }

            // A mismatch between the domain object's mode and the originally fetched DTO's mode
            // means the status in hand differs from what the server returned, so fresh data is
            // loaded for this server.
            if(licenseStatusDO.LicenseMode != licenseStatusDto.LicenseMode)
            {
                IAcsUserPermissionCache userPermissionCache = cacheService.GetCache<IAcsUserPermissionCache>(logOnResult.ServerId);

                // The flush must finish before LicenseStatus is read, or the status would come
                // from stale cache contents.
                await userPermissionCache.FlushNowAsync(System.Threading.CancellationToken.None);

                licenseStatusDO = DtoDOConverter.ConvertToDO(userPermissionCache.LicenseStatus);
            }

            return licenseStartCheck.ShouldContinue(logOnResult, licenseStatusDO);
        }

        private void ShowCommunicationErrorMessage()
        {
            // Regex.Unescape turns escape sequences in the resource text, such as \n, into real
            // characters before display.
            viewService.ShowMessageBox(
                mainWindowViewModel.Value,
                Regex.Unescape(Resources.Cache_RetrieveLicenseError),
                Resources.Cache_RetrieveErrorTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }
    }
}
