/*
 * Opens the license management dialog for one server after gathering its inputs concurrently under
 * a progress indicator: whether both client and server can reach the license system, the server's
 * current license status, and a refreshed device cache. Nagging is suppressed for the whole
 * operation by a scope that ends only when the method returns. A failed status fetch leads to a
 * warning message box instead of the dialog. A missing view model with no failure is treated as a
 * user cancel. Otherwise the gathered values and the injected services are bundled into
 * ManageLicenseDialogParameters, and a factory turns them into the dialog's view model.
 */
using Client.Configuration.License;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Client.Common.LicenseHandling;
using Client.Configuration.GeneralTab.LicenseHandling.UI;
using Client.Properties;
using WindowsClientApi.Common.Licensing.SystemDescription;

namespace Client.Configuration.GeneralTab.LicenseHandling
{
    public class LicenseHandler : ILicenseHandler
    {
        private readonly ILicenseStatusService licenseStatusService;
        private readonly ILicenseSimpleDeviceCache licenseSimpleDeviceCache;
        private readonly IViewService viewService;
        private readonly IClientLicenseManagementService clientLicenseManagementService;
        private readonly IDispatcherService dispatcherService;
        private readonly IProgressService progressService;
        private readonly IServerInformationService serverInformationService;
        private readonly ILicenseNaggingService licenseNaggingService;
        private readonly IOfflineSystemDescriptionFacade offlineSystemDescriptionFacade;
        private readonly ITrialCalculator trialCalculator;
        /// <summary>
        /// Factory that builds the dialog view model from the collected parameters. It is invoked
        /// at most once per DisplayLicenseDialogAsync call, and only after a license status was
        /// obtained.
        /// </summary>
        private readonly Func<ManageLicenseDialogParameters, IManageLicenseDialogViewModel> licenseDialogProvider;

        public LicenseHandler(
            ILicenseStatusService licenseStatusService,
            ILicenseSimpleDeviceCache licenseSimpleDeviceCache,
            Func<ManageLicenseDialogParameters, IManageLicenseDialogViewModel> licenseDialogProvider,
            IViewService viewService,
            IClientLicenseManagementService clientLicenseManagementService,
            IDispatcherService dispatcherService,
            IProgressService progressService,
            IServerInformationService serverInformationService,
            ILicenseNaggingService licenseNaggingService,
            IOfflineSystemDescriptionFacade offlineSystemDescriptionFacade,
            ITrialCalculator trialCalculator)
        {
            this.licenseStatusService = licenseStatusService;
            this.licenseSimpleDeviceCache = licenseSimpleDeviceCache;
            this.viewService = viewService;
            this.clientLicenseManagementService = clientLicenseManagementService;
            this.dispatcherService = dispatcherService;
            this.progressService = progressService;
            this.serverInformationService = serverInformationService;
            this.licenseNaggingService = licenseNaggingService;
            this.offlineSystemDescriptionFacade = offlineSystemDescriptionFacade;
            this.trialCalculator = trialCalculator;
            this.licenseDialogProvider = licenseDialogProvider;
        }

        /// <summary>
        /// The owner is the parent for the progress display, the warning message box and the
        /// dialog. Every exit path, including the early returns, disposes the non-nagging scope.
        /// </summary>
        public async Task DisplayLicenseDialogAsync(IViewModelBase owner, ServerId serverId)
        {
            // It makes no sense to nag the user while using this dialog so this disables it until the user closes
            // the dialog.
            using (licenseNaggingService.CreateNonNaggingScope())
            {
                // The lambda sets this flag so the code after the progress step can tell a failed
                // status fetch from a cancel. Both cases leave licenseViewModel null.
                var displayLicenseStatusWarning = false;

                // Whatever the lambda returns becomes licenseViewModel. The lambda's token is
                // passed to every remote call so they can all be cancelled together.
                IManageLicenseDialogViewModel licenseViewModel = await progressService.ShowProgressAsync(
                    owner, async (model, ct) =>
                    {
                        model.Title = Resources.ManageLicenseDialogProgressBar_CheckOnlineStatusTitle;
                        model.Message = Resources.ManageLicenseDialogProgressBar_CheckOnlineStatusMessage;

                        // All three tasks are created before any await, so the online check, the
                        // status fetch and the cache refresh run concurrently.
                        Task<bool> isSystemOnlineTask = GetOnlineStatusAsync(serverId, ct);
                        Task<LicenseStatus> licenseStatusTask = GetInitialLicenseStatusAsync(serverId, ct);
                        Task refreshLicenseSimpleDeviceCacheTask = licenseSimpleDeviceCache.RefreshAsync(serverId, ct);

                        var tasks = new[] {isSystemOnlineTask, licenseStatusTask, refreshLicenseSimpleDeviceCacheTask};
                        // Exceptions from the cache refresh, and any status-fetch exception other
                        // than CommunicationException, are not caught here and leave the lambda.
                        await Task.WhenAll(tasks);

                        // Both tasks have already completed, so these awaits only read their
                        // results.
                        bool isSystemOnline = await isSystemOnlineTask;
                        LicenseStatus licenseStatus = await licenseStatusTask;

                        // A null status comes from GetInitialLicenseStatusAsync when the server
                        // could not be reached. The dialog is not built without a status.
                        if (licenseStatus == null)
                        {
                            displayLicenseStatusWarning = true;
                            return null;
                        }

                        Log.Info("System is online {0}", isSystemOnline);

                        string serverName = serverInformationService.TryGetServerInformation(serverId).Name;
                        var parameters = new ManageLicenseDialogParameters(viewService, licenseSimpleDeviceCache,
                            dispatcherService, licenseNaggingService,
                            isSystemOnline, licenseStatus, licenseStatusService, clientLicenseManagementService,
                            offlineSystemDescriptionFacade, trialCalculator, serverId, serverName);
                        return licenseDialogProvider(parameters);
                    });

                // This check must come before the null-view-model check, because a failed fetch
                // also leaves the view model null and would otherwise be logged as a cancel.
                if (displayLicenseStatusWarning)
                {
                    viewService.ShowMessageBox(owner, Resources.FetchLicenseStatusUnsuccessful_MassageBoxMessage,
                        Resources.FetchLicenseStatusUnsuccessful_MassageBoxTitle, MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                    Log.Info(
                        "Could not display ManageLicenseDialog because license status could not befetched from server.");
                    return;
                }

                if (licenseViewModel == null)
                {
                    Log.Info("User cancelled.");
                    return;
                }

                Log.Info("ControlEvent - Opening ManageLicenseDialog.");
                // The non-nagging scope stays active until this call returns.
                viewService.ShowDialog<ManageLicenseDialog>(owner, licenseViewModel);
            }
        }

        /// <summary>
        /// Turns a CommunicationException into a null result so the caller can show its warning
        /// instead of failing. Cancellation and all other exceptions are not caught and reach the
        /// caller.
        /// </summary>
        private async Task<LicenseStatus> GetInitialLicenseStatusAsync(ServerId serverId, CancellationToken ct)
        {
            try
            {
                return await licenseStatusService.GetLicenseStatusAsync(serverId, ct);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                Log.Warn("Failed to get license status, {0}", ex);
                return null;
            }
        }

        /// <summary>
        /// Reports false instead of throwing when the check is cancelled or raises a
        /// ServerException, so the dialog can still open in offline mode.
        /// </summary>
        private async Task<bool> GetOnlineStatusAsync(ServerId serverId, CancellationToken ct)
        {
            bool isOnline;
            try
            {
                // Both reachability checks start before either is awaited, so they overlap.
                Task<bool> canClientContactLicensePortalTask = clientLicenseManagementService.CanClientContactLicenseSystemAsync(serverId, ct);
                Task<bool> considerServerOnlineTask = clientLicenseManagementService.CanServerContactLicenseSystemAsync(serverId, ct);

                var tasks = new[] { canClientContactLicensePortalTask, considerServerOnlineTask };
                await Task.WhenAll(tasks);

                bool canClientContactLicensePortal = await canClientContactLicensePortalTask;
                Log.Info("Client is online {0}", canClientContactLicensePortal);

                bool considerServerOnline = await considerServerOnlineTask;
                Log.Info("Server is online {0}", considerServerOnline);

                canClientContactLicensePortal = await canClientContactLicensePortalTask;
                considerServerOnline = await considerServerOnlineTask;

                // Both answers are known here. The system counts as online only if both are true.
                isOnline = IsSystemOnline(canClientContactLicensePortal, considerServerOnline);
            }
            catch (OperationCanceledException ex)
            {
                Log.Warn("The server online check was cancelled. Consider system as offline: {0}", ex);
                isOnline = false;
            }
            catch (System.Runtime.Remoting.ServerException ex)
            {
                Log.Warn("The server online check failed. Consider system as offline: {0}", ex);
                isOnline = false;
            }
            return isOnline;
        }

        /// <summary>
        /// For example, client true and server false gives false. An offline result from either
        /// side makes the whole system offline.
        /// </summary>
        private static bool IsSystemOnline(bool canClientContactLicensePortal, bool considerServerOnline)
        {
            return canClientContactLicensePortal && considerServerOnline;
        }
    }
}
