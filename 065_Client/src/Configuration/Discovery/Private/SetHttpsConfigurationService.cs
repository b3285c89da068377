/*
 * Drives the HTTPS configuration flow for discovered devices. It collects devices with certificate
 * trust errors and shows a configuration dialog. That dialog receives two callbacks for viewing
 * either the selected device's certificate or the certificates of every affected device. Once the
 * user confirms, it applies the chosen HTTPS options through the discovery facade inside a
 * progress view. Certificate fetches also run under progress or log their failures, and the
 * resulting view models are built through the injected factory delegates.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Common.UI.Dialogs;
using Client.Common.UI.Dialogs.Private;
using Client.Management.Certificates.Inventory;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.DeviceHandling.Certificates;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Discovery.Private
{
	internal class SetHttpsConfigurationService : ISetHttpsConfigurationService
	{
		private readonly IViewService viewService;
		private readonly Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> setHttpsConfigurationProvider;
		private readonly IDeviceDiscoveryFacade deviceDiscoveryFacade;
		private readonly ICertificateFacade certificateFacade;
		private readonly IProgressService progressService;
		private readonly Func<string, bool, ViewCertificatesViewModel> viewCertificatesProvider;
		private readonly Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider;
		private readonly Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider;
		private readonly Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider;

		public SetHttpsConfigurationService(IViewService viewService, Func<SetHttpsConfigurationParameters, ISetHttpsConfigurationDialogViewModel> viewModelProvider, IDeviceDiscoveryFacade deviceDiscoveryFacade, ICertificateFacade certificateFacade, Func<string, bool, ViewCertificatesViewModel> provider, IProgressService progressService, Func<IReadOnlyList<CertificateDetailsViewModel>, CertificateDetailsDialogViewModel> certificateDetailsProvider, Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider, Func<IReadOnlyList<DeviceCertificateDto>, CertificateViewModel> certificateProvider)
		{
			this.viewService = viewService;
			this.setHttpsConfigurationProvider = viewModelProvider;
			this.deviceDiscoveryFacade = deviceDiscoveryFacade;
			viewCertificatesProvider = provider;
			this.certificateFacade = certificateFacade;
			this.progressService = progressService;
			this.certificateDetailsProvider = certificateDetailsProvider;
			this.certificateDeviceProvider = certificateDeviceProvider;
			this.certificateProvider = certificateProvider;
		}

		/// <summary>
		/// selectedDevice supplies the API mode and the IDs the options are applied to. devices is
		/// only scanned for certificate errors, and that filtered list feeds the view-all callback.
		/// </summary>
		public async Task SetHttpsConfigurationAsync(IViewModelBase owner, IDiscoveredDeviceViewModel selectedDevice, IConcurrentObservableCollection<IDiscoveredDeviceViewModel> devices)
		{
			Log.Info("ControlEvent - Set https configuration");

			// Devices still loading are skipped even when they report trust errors, and the
			// snapshot is materialised once so both the dialog and the callback see the same list.
			var devicesWithCertificateError = devices.Where(d => d.Device.ErrorStatusDto.HasTrustErrors && !d.IsLoading).ToList();

			if (!devicesWithCertificateError.Any())
			{
				// With no affected device the method returns silently and no dialog is shown.
				return;
			}

			// These delegates only capture their arguments; no certificate is fetched until the
			// dialog invokes one of them.
			Func<Task> viewCertificateAsync = async () => await ViewCertificateAsync(owner, selectedDevice);
			Func<Task> viewCertificatesAsync = async () => await ViewCertificatesAsync(owner, devicesWithCertificateError);

			ISetHttpsConfigurationDialogViewModel viewModel = setHttpsConfigurationProvider(new SetHttpsConfigurationParameters(selectedDevice.Device.ApiMode, devicesWithCertificateError.Count > 0, owner, viewCertificateAsync, viewCertificatesAsync));
			bool? modalResult = viewService.ShowDialog<SetHttpsConfigurationDialog>(owner, viewModel);

			// ShowDialog returns a nullable bool, so a closed or cancelled dialog (false or null)
			// skips the update.
			if (modalResult == true)
			{
				await progressService.ShowProgressWithTelemetryAsync(
					async (model, ct) =>
					{
						model.Title = Resources.SetHttpsConfigurationDialog_Title;
						model.Message = Resources.SetHttpsConfigurationDialog_SetHttpsOption;
						// Registering an error message for Exception lets the progress view report
						// a failure of the facade call with this text.
						model.AddErrorMessage<Exception>(Resources.SetHttpsConfigurationDialog_SetHttpsOption_Failed);

						// The options apply to the selected device; AllowOnAllDevices is forwarded
						// for the facade to decide how far the temporary certificate whitelisting
						// reaches.
						await deviceDiscoveryFacade.SetHttpsOptionsAndTemporaryWhitelistCertificateAsync(selectedDevice.Device.ServerId, selectedDevice.Device.DiscoveryId, viewModel.HttpsOptions, viewModel.AllowOnAllDevices, ct);
					},
					UserInteractionTelemetryResources.SetHttpsOptions);
			}
		}

		/// <summary>
		/// Fetches the active HTTPS certificate of every affected device in one batch request,
		/// pairs each result with its device by DiscoveryId, and shows the combined list.
		/// </summary>
		private async Task ViewCertificatesAsync(IViewModelBase owner, List<IDiscoveredDeviceViewModel> devicesWithCertificateError)
		{
			var viewCertificatesViewModel = viewCertificatesProvider(Resources.CertificateManagement_ViewUntrustedCertificatesTitle, false);

			List<CertificateDeviceViewModel> certificateDevices = new List<CertificateDeviceViewModel>();

			var requests = new List<CertificateDiscoveryRequestDto>();

			// One request is built per device, using the same server, discovery ID and connection
			// that identify it elsewhere in this class.
			foreach (var discoveredDevice in devicesWithCertificateError)
			{
				requests.Add(new CertificateDiscoveryRequestDto(discoveredDevice.Device.ServerId, discoveredDevice.Device.DiscoveryId, discoveredDevice.Device.DeviceConnection));
			}

			await progressService.ShowProgressWithTelemetryAsync(
			    async (model, ct) =>
			    {
				    model.Title = Resources.SetHttpsConfigurationDialogViewProgress_Title;
				    model.Message = Resources.SetHttpsConfigurationDialogViewProgress_Message;
				    model.AddErrorMessage<Exception>(Resources.SetHttpsConfigurationDialogViewProgress_Failed);

				    var discoveredDevicesWithCert = await certificateFacade.GetActiveHttpsCertificateOnDiscoveredDevicesAsync(requests, ct);

				    foreach (var discoveredDeviceWithCert in discoveredDevicesWithCert)
				    {
					    // If two devices shared a DiscoveryId, only the first match would be used.
					    var discoveredDevice = devicesWithCertificateError.FirstOrDefault(d => d.Device.DiscoveryId == discoveredDeviceWithCert.DiscoveryId);

					    if (discoveredDevice != null)
					    {
						    var parameters = new CertificateDeviceParameters(discoveredDevice.DisplayName.Name, discoveredDevice.MacAddress, discoveredDevice.Device.DeviceConnection);
						    var certificate = certificateProvider(new List<DeviceCertificateDto> { discoveredDeviceWithCert.DeviceCertificateDto });
						    var certificateDevice = certificateDeviceProvider(parameters, certificate);
						    certificateDevices.Add(certificateDevice);
					    }
					    else
					    {
						    // Results with no matching device are logged and left out of the list
						    // rather than failing the whole view.
						    Log.Warn($"Failed to find matching device with DiscoveryId={discoveredDeviceWithCert.DiscoveryId}");
					    }
				    }

				    // The list is pushed to the view model inside the progress operation, so it is
				    // filled only when the batch call succeeded.
				    viewCertificatesViewModel.Update(certificateDevices, null);
			    }, UserInteractionTelemetryResources.ViewCertificates
			);

			// The dialog opens after the progress finishes. If the fetch failed it shows whatever
			// the view model holds, which may be an empty list.
			viewService.ShowDialog<DeleteDialog>(owner, viewCertificatesViewModel);
		}

		/// <summary>
		/// Shows the certificate details of the selected device. The request runs without
		/// cancellation and outside any progress view.
		/// </summary>
		private async Task ViewCertificateAsync(IViewModelBase owner, IDiscoveredDeviceViewModel selectedDevice)
		{
			try
			{
				var request = new CertificateDiscoveryRequestDto(selectedDevice.Device.ServerId, selectedDevice.Device.DiscoveryId, selectedDevice.Device.DeviceConnection);
				var result = await certificateFacade.GetActiveHttpsCertificateOnDiscoveredDeviceAsync(request, CancellationToken.None);

				// On an unsuccessful result the dialog still opens, but with a single detail row
				// carrying the failed-to-retrieve message and an empty second value.
				if (!result.IsSuccess)
				{
					Log.Warn("Could not fetch active certificate for device {0}", selectedDevice.Device.DeviceConnection);
					List<CertificateDetailsViewModel> detailList = new List<CertificateDetailsViewModel> { new CertificateDetailsViewModel(new CertificateDetailsDto(Resources.CertificateManagement_FailedToRetrieveData, string.Empty)) };
					var facadeDetailsModel = certificateDetailsProvider(detailList);
					viewService.ShowDialog<CertificateDetailsDialog>(owner, facadeDetailsModel);
					return;
				}

				var detailsList = result.DeviceCertificateDto.Details.Select(detail => new CertificateDetailsViewModel(detail)).ToList();
				var detailsModel = new CertificateDetailsDialogViewModel(detailsList);
				viewService.ShowDialog<CertificateDetailsDialog>(owner, detailsModel);
			}
			catch (CommunicationException exception)
			{
				Log.Warn(exception);
			}
		}
	}
}
