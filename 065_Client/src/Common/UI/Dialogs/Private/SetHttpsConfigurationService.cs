/*
 * Picks the discovered devices that have certificate trust errors, shows a dialog about them, and,
 * if the user confirms, temporarily whitelists either the selected device or all of those devices.
 * The dialog view model gets two callbacks: one shows the selected device's active HTTPS
 * certificate, and the other loads the certificates of every erroring device under a progress
 * indicator. SetHttpsConfigurationViewModel is assigned before the dialog opens and read after it
 * closes, both for AllowOnAllDevices and for the HttpsOptions copied onto each device.
 * IsSettingHttpsTrust marks devices while the whitelist call runs, and the filter excludes marked
 * devices from a concurrent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Configuration.Discovery;
using Client.Management.Certificates.Inventory;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.Dialogs.Private
{
    internal class SetHttpsConfigurationService : ISetHttpsConfigurationService
    {
        /// <summary>
        /// Replaced on every call that gets past the empty check; WhitelistDevicesAsync reads
        /// HttpsOptions from it, so it must still hold the view model of the dialog that was just
        /// confirmed.
        /// </summary>
        internal ISetHttpsConfigurationDialogViewModel SetHttpsConfigurationViewModel;
        private readonly IViewService viewService;
        private readonly Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> setHttpsConfigurationProvider;
        private readonly IHttpsWhitelistFacade httpsWhitelist;
        private readonly ICertificateFacade certificateFacade;
        private readonly IProgressService progressService;
        private readonly Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider;
        private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider;
        private readonly Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider;
        private readonly Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider;

        public SetHttpsConfigurationService(
            IViewService viewService,
            Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> viewModelProvider,
            IHttpsWhitelistFacade httpsWhitelist,
            ICertificateFacade certificateFacade,
            Func<string, bool, ViewCertificatesViewModel> provider,
            IProgressService progressService,
            Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider,
            Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider,
            Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider)
        {
            this.viewService = viewService;
            this.setHttpsConfigurationProvider = viewModelProvider;
            this.viewCertificatesProvider = provider;
            this.httpsWhitelist = httpsWhitelist;
            this.certificateFacade = certificateFacade;
            this.progressService = progressService;
            this.certificateDetailsProvider = certificateDetailsProvider;
            this.certificateDeviceProvider = certificateDeviceProvider;
            this.certificateProvider = certificateProvider;
        }

        public async Task SetHttpsConfigurationAsync(IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice, IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices)
        {
            Log.Info("ControlEvent - Set https configuration");

            // Keeps devices with trust errors that are not already being whitelisted; e.g. of
            // three devices, one without errors and one with IsSettingHttpsTrust set, only one
            // remains, and the dialog is told there are not multiple.
            List<IDiscoveredDeviceViewModel> devicesWithCertificateError = devices.Where(d => d.Device.ErrorStatusDto.HasTrustErrors && !d.IsSettingHttpsTrust).ToList();

            // With nothing to fix no dialog opens, whatever selectedDevice is.
            if (!devicesWithCertificateError.Any())
            {
                return;
            }

            // Local functions capture the owner, the selected device and the filtered list, so the
            // dialog can run them later and as often as it asks.
            Task ShowCertificateAction() => ViewCertificateAsync(viewModelBase, selectedDevice);
            Task ShowCertificatesAction() => ViewCertificatesAsync(viewModelBase, devicesWithCertificateError);

            // The boolean is true only when two or more devices have errors.
            SetHttpsConfigurationViewModel = setHttpsConfigurationProvider(
                new SetHttpsConfigurationParameters(devicesWithCertificateError.Count > 1, viewModelBase, ShowCertificateAction, ShowCertificatesAction));

            bool? result = viewService.ShowDialog<SetHttpsConfigurationDialog>(viewModelBase, SetHttpsConfigurationViewModel);

            // ShowDialog returns a nullable bool; both false and null skip whitelisting.
            if (result != true)
            {
                return;
            }

            // Without AllowOnAllDevices only selectedDevice is whitelisted, even if it was not in
            // the filtered list; otherwise every filtered device is.
            List<IDiscoveredDeviceViewModel> selectDevices = !SetHttpsConfigurationViewModel.AllowOnAllDevices ? new List<IDiscoveredDeviceViewModel>() { selectedDevice } : devicesWithCertificateError;

            await WhitelistDevicesAsync(selectDevices);
        }

        /// <summary>
        /// Builds one discovery request per device, fetches all active HTTPS certificates in one
        /// call inside a progress operation, pairs each result with its device view model by
        /// DiscoveryId, and then shows the filled list in a dialog.
        /// </summary>
        private async Task ViewCertificatesAsync(IViewModelBase owner, List<IDiscoveredDeviceViewModel> devicesWithCertificateError)
        {
            ViewCertificatesViewModel viewCertificatesViewModel = viewCertificatesProvider(Properties.Resources.CertificateManagement_ViewUntrustedCertificatesTitle, false);

            var certificateDevices = new List<CertificateDeviceViewModel>();
            var requests = new List<CertificateDiscoveryRequestDto>();

            foreach (IDiscoveredDeviceViewModel device in devicesWithCertificateError)
            {
                // Each request carries the server id, discovery id and connection that the
                // certificate facade needs to reach the device.
                requests.Add(new CertificateDiscoveryRequestDto(device.Device.ServerId, device.Device.DiscoveryId, device.Device.DeviceConnection));
            }

            await progressService.ShowProgressWithTelemetryAsync(
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.SetHttpsConfigurationDialogViewProgress_Title;
                    model.Message = Properties.Resources.SetHttpsConfigurationDialogViewProgress_Message;
                    // Registers the failure text to use for any Exception raised inside this
                    // progress work.
                    model.AddErrorMessage<Exception>(Properties.Resources.SetHttpsConfigurationDialogViewProgress_Failed);

                    var activeHttpsCertificateIsDiscoveredForDevices = await certificateFacade.GetActiveHttpsCertificateOnDiscoveredDevicesAsync(requests, ct);

                    foreach (CertificateDiscoveryResultDto discoveredDeviceWithCert in activeHttpsCertificateIsDiscoveredForDevices)
                    {
                        // Matching is by DiscoveryId alone; if two devices share an id, only the
                        // first gets the certificate.
                        IDiscoveredDeviceViewModel discoveredDeviceViewModel = devicesWithCertificateError.FirstOrDefault(d => d.Device.DiscoveryId == discoveredDeviceWithCert.DiscoveryId);

                        if (discoveredDeviceViewModel != null)
                        {
                            var certificateDeviceParameters = new CertificateDeviceParameters(discoveredDeviceViewModel.DisplayName.Name, discoveredDeviceViewModel.MacAddress, discoveredDeviceViewModel.Device.DeviceConnection);
                            // Each device's certificate view model is built from a one-element
                            // list holding just that device's certificate.
                            CertificateViewModel certificate = certificateProvider(new List<DeviceCertificateDto>() { discoveredDeviceWithCert.DeviceCertificateDto });
                            CertificateDeviceViewModel certificateDevice = certificateDeviceProvider(certificateDeviceParameters, certificate);

                            certificateDevices.Add(certificateDevice);
                        }
                        else
                        {
                            // A result with no matching device is logged and left out, so the
                            // dialog can list fewer devices than were requested.
                            Log.Warn($"Failed to find matching device with DiscoveryId={discoveredDeviceWithCert.DiscoveryId}");
                        }
                    }

                    // Runs once, after all results are paired; the list is handed over with null
                    // as the second argument.
                    viewCertificatesViewModel.Update(certificateDevices, null);
                },
                UserInteractionTelemetryResources.ViewCertificates);

            // Reached only after the progress call returns, so the dialog opens with whatever
            // Update was given.
            viewService.ShowDialog<DeleteDialog>(owner, viewCertificatesViewModel);
        }

        /// <summary>
        /// Fetches the selected device's certificate with no cancellation and shows its details; an
        /// unsuccessful result becomes a one-row error dialog, and a ChannelTerminatedException is
        /// logged and swallowed so the calling dialog keeps running, while other exceptions reach
        /// the caller.
        /// </summary>
        private async Task ViewCertificateAsync(IViewModelBase owner, IDiscoveredDeviceViewModel selectedDevice)
        {
            try
            {
                CertificateDiscoveryResultDto certificateDiscoveryResultDto = await certificateFacade.GetActiveHttpsCertificateOnDiscoveredDeviceAsync(
                    new CertificateDiscoveryRequestDto(
                        selectedDevice.Device.ServerId,
                        selectedDevice.Device.DiscoveryId,
                        selectedDevice.Device.DeviceConnection),
                    CancellationToken.None);

                // Stops before DeviceCertificateDto is read, showing one row with the failure text
                // and an empty value instead.
                if (!certificateDiscoveryResultDto.IsSuccess)
                {
                    Log.Warn("Could not fetch active certificate for device {0}", selectedDevice.Device.DeviceConnection.ToString());

                    List<CertificateDetailsViewModel> items = new List<CertificateDetailsViewModel>
                    {
                        new CertificateDetailsViewModel(new CertificateDetailsDto(Properties.Resources.CertificateManagement_FailedToRetrieveData, string.Empty))
                    };

                    CertificateDetailsDialogViewModel errorDialogViewModel = certificateDetailsProvider(items);
                    viewService.ShowDialog<CertificateDetailsDialog>(owner, errorDialogViewModel);
                    return;
                }

                // Each certificate detail becomes one row of the details dialog.
                var viewModel = new CertificateDetailsDialogViewModel(
                    certificateDiscoveryResultDto.DeviceCertificateDto.Details
                                                 .Select(detail => new CertificateDetailsViewModel(detail))
                                                 .ToList());

                viewService.ShowDialog<CertificateDetailsDialog>(owner, viewModel);
            }
            catch (ChannelTerminatedException cte)
            {
                Log.Warn(cte);
            }
        }

        /// <summary>
        /// Stamps each device with the confirmed HttpsOptions, flags it as in progress, and sends
        /// one batched temporary-whitelist request; the flags are always cleared afterwards.
        /// </summary>
        private async Task WhitelistDevicesAsync(IList<IDiscoveredDeviceViewModel> devicesWithCertificateError)
        {
            List<WhitelistRequestDto> requests = new List<WhitelistRequestDto>();

            try
            {
                foreach (IDiscoveredDeviceViewModel device in devicesWithCertificateError)
                {
                    // Options come from the dialog just confirmed, so this must run after
                    // SetHttpsConfigurationViewModel is assigned in the same call.
                    device.HttpsOptions = SetHttpsConfigurationViewModel.HttpsOptions;
                    device.IsSettingHttpsTrust = true;

                    requests.Add(new WhitelistRequestDto(device.Device.ServerId, device.Device.DiscoveryId));
                }

                // A single call covers every device; a failure affects the whole batch.
                await httpsWhitelist.WhitelistDevicesTemporarilyAsync(requests, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Non-fatal errors are logged, not rethrown, so SetHttpsConfigurationAsync
                // completes normally even when whitelisting fails.
                Log.Warn("Failed to whitelist device certificate temporary to establish trust: {0}", e);
            }
            finally
            {
                // Clears the flag on success and failure alike; if it stayed set, the device would
                // be skipped by every later filter and could not be retried.
                foreach (IDiscoveredDeviceViewModel device in devicesWithCertificateError)
                {
                    device.IsSettingHttpsTrust = false;
                }
            }
        }
    }
}
