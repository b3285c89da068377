using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Certificates;
using Client.Common.Telemetering;
using Client.Management.Certificates.Inventory;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Walc = WindowsClientApi.Common.ServerManagement;
using WcaCert = WindowsClientApi.DeviceHandling.Certificates;
using WcaCom = WindowsClientApi.Common;

namespace Client.Management.Certificates.Private
{
    /// <summary>
    /// A single shared instance serves every caller, so per-call state stays in locals rather than
    /// fields.
    /// </summary>
    [SingleInstance]
    public class CertificateManagementRemoteService : ICertificateManagementRemoteService
    {
        private readonly IProgressService progressService;
        private readonly WcaCert.ICertificateFacade certificateFacade;
        private readonly WindowsClientApi.Services.Certificates.ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IViewModelFactory viewModelFactory;
        private readonly Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider;

        public CertificateManagementRemoteService(IProgressService progressService, WcaCert.ICertificateFacade certificateFacade,
            WindowsClientApi.Services.Certificates.ICertificateAuthorityFacade certificateAuthorityFacade, IViewModelFactory viewModelFactory,
            Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.viewModelFactory = viewModelFactory;
            this.certificateDeviceProvider = certificateDeviceProvider;
        }

        public bool IsCertificateInventoryOperationInProgress { get; private set; }

        public async Task<bool> GetCertificateExistsOnServerAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();

            Log.Info("Retrieving security settings");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                model.Message = Resources.CertificateManagement_CASettingsProgressRetrieving;

                var certificateExists = await certificateAuthorityFacade.IsSetAsync(new[] { (Walc.ServerIdDto)serverId });
                // A null result gives false. Otherwise every entry must be true, and an empty
                // result gives true. Only one server id is sent.
                return certificateExists != null && certificateExists.All(isSet => isSet);
            }, UserInteractionTelemetryResources.RetrievingCertificateAuthorityCertificateExistsOnServer);
        }

        public async Task<bool> GetPassphraseExistsOnServerAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();

            Log.Info("Retrieving security settings");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                model.Message = Resources.CertificateManagement_CASettingsProgressRetrieving;

                var passphraseExists = await certificateAuthorityFacade.GetIfPassphraseExistsAsync((Walc.ServerIdDto)serverId);
                return passphraseExists;
            }, UserInteractionTelemetryResources.RetrievingCertificateAuthorityPassphraseExistsOnServer);
        }

        public async Task<byte[]> GetCACertificateAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();

            Log.Info("Retrieving security settings");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                model.Message = Resources.CertificateManagement_CASettingsProgressRetrieving;

                var certificateResult = await certificateAuthorityFacade.GetCertificateAsync((Walc.ServerIdDto)serverId);
                return certificateResult;
            }, UserInteractionTelemetryResources.RetrievingCertificateAuthorityCertificate);
        }

        public async Task<WcaCert.CACertificateExportDto> GetCertificateExportAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, bool withPrivateKey)
        {
            viewModelHost.RequiresNotNull();

            Log.Info("Retrieving CA Certificate export");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                model.Message = Resources.CertificateManagement_RetrieveCertificate;
                // Shows this message for any exception raised while the export is being retrieved.
                model.AddErrorMessage<Exception>(Resources.CertificateManagement_RetrieveCertificate_Failed);

                // Only this CA call passes the progress token to the facade.
                var certificate = await certificateAuthorityFacade.GetCertificateExportAsync((Walc.ServerIdDto)serverId, withPrivateKey, ct);
                return certificate;
            }, UserInteractionTelemetryResources.RetrievingCertificateAuthorityCertificateExport);
        }

        public async Task<bool> StartEnableDot1XJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices,
            string certificateAuthorityPassphrase, bool enable)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            Log.Info("Enabling IEEE 802.1X");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                // Both branches use the same title. Only the progress message depends on enable.
                if (enable)
                {
                    model.Title = Resources.Dot1XSettings_Title;
                    model.Message = Resources.Dot1XSettings_EnableProgress;

                }
                else
                {
                    model.Title = Resources.Dot1XSettings_Title;
                    model.Message = Resources.Dot1XSettings_DisableProgress;
                }

                // The 802.1X job takes IdDto values built from ServerId and DeviceId.Id, whereas
                // the HTTPS job takes the DeviceId values directly.
                var devicesDto = devices.Select(device => new WcaCom.IdDto(device.ServerId, device.DeviceId.Id)).ToList();
                await certificateFacade.StartEnableDisableDot1XRootJobAsync(devicesDto, enable, certificateAuthorityPassphrase, ct);

                // True only means the start request returned. The job runs after this call.
                return true;

            }, enable ? UserInteractionTelemetryResources.EnableIeee : UserInteractionTelemetryResources.DisableIeee);
        }

        public Task<bool> StartEnableOrDisableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, bool enable)
        {
            return StartEnableHttpsJobAsync(viewModelHost, devices, enable, null);
        }

        public Task<bool> StartEnableHttpsJobUsingCAAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase)
        {
            return StartEnableHttpsJobAsync(viewModelHost, devices, true, certificateAuthorityPassphrase);
        }

        public Task<bool> StartEnableDot1XJobUsingCACertAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase)
        {
            return StartEnableDot1XJobAsync(viewModelHost, devices, certificateAuthorityPassphrase, true);
        }

        public async Task<bool> StartEnableCombinedJobUsingCACertAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase)
        {
            return await StartEnableHttpsJobAsync(viewModelHost, devices, true, certificateAuthorityPassphrase)
                && await StartEnableDot1XJobAsync(viewModelHost, devices, certificateAuthorityPassphrase, true);
        }

        public Task<bool> StartDisableDot1XJobAsync(IViewModelBase dialogViewModelBase, IEnumerable<DeviceViewModel> devices)
        {
            return StartEnableDot1XJobAsync(dialogViewModelBase, devices, null, false);
        }

        public Task<bool> StartDisableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices)
        {
            return StartEnableHttpsJobAsync(viewModelHost, devices, false, null);
        }

        public async Task<bool> StartDisableCombinedJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices)
        {
            return await StartEnableDot1XJobAsync(viewModelHost, devices, null, false)
                && await StartEnableHttpsJobAsync(viewModelHost, devices, false, null);
        }

        public Task<WcaCert.Dot1XSettingsDto> GetDot1XSettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct = default)
        {
            viewModelHost.RequiresNotNull();
            return certificateFacade.GetDot1XSettingsAsync((Walc.ServerIdDto)serverId);
        }

        public Task<WcaCert.CASettingsGetDto> GetCASettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct = default)
        {
            viewModelHost.RequiresNotNull();
            return certificateFacade.GetCASettingsAsync((Walc.ServerIdDto)serverId);
        }

        public async Task<bool> StartEnableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, bool enable, string certificateAuthorityPassphrase)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            Log.Info($"{(enable ? "Enabling" : "Disabling")} HTTPS");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                if (enable)
                {
                    model.Title = Resources.HttpsSettings_Title;
                    model.Message = Resources.HttpsSettings_EnableProgress;

                }
                else
                {
                    model.Title = Resources.HttpsSettings_Title;
                    model.Message = Resources.HttpsSettings_DisableProgress;
                }

                var devicesDto = devices.Select(device => device.DeviceId).ToList();
                await certificateFacade.StartEnableDisableHttpsRootJobAsync(devicesDto, enable, certificateAuthorityPassphrase, ct);

                // True only means the start request returned. The job runs after this call.
                return true;

            }, enable ? UserInteractionTelemetryResources.EnablingHttps : UserInteractionTelemetryResources.DisablingHttps);
        }

        public async Task<IList<WcaCert.CertificateManagementResultDto>> GetActiveHttpsCertificatesAsync(IReadOnlyList<DeviceViewModel> devices)
        {
            // Device is assumed to be non-null for every entry. This method shows no progress and
            // records no telemetry, and it cannot be cancelled because it passes
            // CancellationToken.None.
            var requests = devices.Select(dm => new WcaCert.CertificateManagementRequestDto(dm.DeviceId, dm.Device!.DeviceConnection)).ToList();
            return (await certificateFacade.GetActiveHttpsCertificateOnDevicesManagementAsync(requests, CancellationToken.None)).ToList();
        }

        public async Task<IList<CertificateDeviceViewModel>> TryGetCertificatesAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            // No devices means no server call, no progress dialog and no telemetry, just an empty
            // list.
            if (!devices.Any())
            {
                return new List<CertificateDeviceViewModel>();
            }

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_RetrieveCertificatesProgress;

                var certificates = await certificateFacade.GetAllCertificatesOnDevicesAsync(devices.Select(device => device.DeviceId).ToList(), ct);
                // A null or empty result from the facade is treated as "no certificates".
                if (certificates == null || !certificates.Any())
                {
                    return new List<CertificateDeviceViewModel>();
                }

                var deviceCertificates = new List<CertificateDeviceViewModel>();
                foreach (var manageableDeviceWithCertificate in certificates)
                {
                    // Certificates for devices missing from the input list are dropped. If the
                    // list holds duplicate ids, the first match wins.
                    var device = devices.FirstOrDefault(d => d.DeviceId == manageableDeviceWithCertificate.DeviceId);
                    var certificateViewModel = viewModelFactory.CreateCertificateViewModel(manageableDeviceWithCertificate.DeviceCertificateDto);
                    if (device != null)
                    {
                        // Device is assumed to be non-null for every matched entry.
                        var certificateDeviceParameter = new CertificateDeviceParameters(device.Name.ToString(), device.MacAddress, device.Device!.DeviceConnection);
                        var certificateDeviceViewModel = certificateDeviceProvider(certificateDeviceParameter, certificateViewModel);
                        // Set after construction because the parameters object does not carry the
                        // device id.
                        certificateDeviceViewModel.DeviceId = device.DeviceId;
                        deviceCertificates.Add(certificateDeviceViewModel);
                    }
                }
                return deviceCertificates;

            }, UserInteractionTelemetryResources.RetrievingCertificates);
        }

        public async Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<CertificateDeviceViewModel> deviceCertificates)
        {
            viewModelHost.RequiresNotNull();
            deviceCertificates.RequiresNotNull();

            // An empty selection returns false straight away, with no progress dialog, telemetry
            // or log entry.
            if (!deviceCertificates.Any())
            {
                return false;
            }

            Log.Info("Starting delete certificates job.");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_DeleteProgress;

                // Map from server id to every certificate DTO held by the selected entries,
                // flattened across all selected devices. Certificates are grouped by server only,
                // not by device.
                var serverCertificateMap = deviceCertificates
                    .Select(cert => cert.CertificateViewModel)
                    .SelectMany(cert => cert.CertificateDtos)
                    .GroupBy(dto => dto.ServerId)
                    .ToDictionary(group => group.Key, group => group.ToList());

                var deleteCertificatesDtos = new List<WcaCert.DeleteCertificatesDto>();
                // One delete DTO per server. It pairs every selected device on that server with
                // every certificate in that server's map entry. For example, devices A and B on
                // server S, with certificate c1 selected on A and c2 on B, give one DTO for S with
                // devices [A, B] and certificates [c1, c2].
                foreach (var deviceGroup in deviceCertificates.Select(c => c.DeviceId).GroupBy(device => device.ServerId))
                {
                    if (serverCertificateMap.TryGetValue(deviceGroup.Key, out var certificateDtos))
                    {
                        var certificateIds = certificateDtos.Select(cert => cert.Id).ToList();
                        var deviceIds = deviceGroup.Select(d => d.Id).ToList();
                        deleteCertificatesDtos.Add(new WcaCert.DeleteCertificatesDto(deviceGroup.Key, deviceIds, certificateIds));
                    }
                    else
                    {
                        Log.Info($"No certificates found for server: {deviceGroup.Key}");
                    }
                }
                // Called even if no server matched, in which case the list is empty.
                await certificateFacade.StartDeleteCertificatesRootJobAsync(deleteCertificatesDtos, ct);

                // True only means the start request returned without throwing. It says nothing
                // about the job's outcome.
                return true;

            }, UserInteractionTelemetryResources.DeleteCertificate);
        }
    }
}
