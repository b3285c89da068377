/*
 * Wraps the remote certificate facades for the management UI. It reads CA, 802.1X, HTTPS and
 * security settings per server, lists certificates on devices, and starts server-side jobs that
 * install or delete certificates or enable and disable HTTPS and IEEE 802.1X. Most public methods
 * null-check their view model host, then run their facade call inside
 * ShowProgressWithTelemetryAsync, whose lambda gets a progress model to label and a cancellation
 * token to forward, plus a telemetry key. The settings getters and setters call the facades
 * directly instead. Many thin entry points funnel into three workers (StartEnableDot1XJobAsync,
 * StartEnableHttpsJobAsync and StartInstallCertificatesJobAsync), passing different flags and
 * passphrases. Listing methods turn facade replies into view models, and the two delete overloads
 * turn those view models back into one request per server.
 */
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
    /// Keeps no per-call state: every method works from its arguments and the collaborators stored
    /// by the constructor.
    /// </summary>
    [SingleInstance]
    public class CertificateManagementRemoteService : ICertificateManagementRemoteService
    {
        private readonly IProgressService progressService;
        /// <summary>
        /// certificateFacade serves device jobs, certificate listing and the CA, 802.1X and
        /// certificate settings getters. dot1XCertificateFacade serves security settings and the
        /// 802.1X settings job. certificateAuthorityFacade serves CA presence, passphrase presence,
        /// the CA certificate and its export.
        /// </summary>
        private readonly WcaCert.ICertificateFacade certificateFacade;
        private readonly WcaCert.IDot1XCertificateFacade dot1XCertificateFacade;
        private readonly WindowsClientApi.Services.Certificates.ICertificateAuthorityFacade certificateAuthorityFacade;
        private readonly IViewModelFactory viewModelFactory;
        /// <summary>
        /// Builds a CertificateDeviceViewModel from device parameters and a certificate view model;
        /// TryGetCertificatesAsync calls it once for each certificate entry whose device it finds.
        /// </summary>
        private readonly Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider;

        public CertificateManagementRemoteService(IProgressService progressService, WcaCert.ICertificateFacade certificateFacade,
            WindowsClientApi.Services.Certificates.ICertificateAuthorityFacade certificateAuthorityFacade, IViewModelFactory viewModelFactory,
            Func<CertificateDeviceParameters, CertificateViewModel, CertificateDeviceViewModel> certificateDeviceProvider,
            WcaCert.IDot1XCertificateFacade dot1XCertificateFacade)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.dot1XCertificateFacade = dot1XCertificateFacade;
            this.certificateAuthorityFacade = certificateAuthorityFacade;
            this.viewModelFactory = viewModelFactory;
            this.certificateDeviceProvider = certificateDeviceProvider;
        }

        public bool IsCertificateInventoryOperationInProgress { get; private set; }

        public async Task<bool> GetCertificateExistsOnServerAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();

            Log.Info("Retrieving security settings");

            // The host, the lambda and a telemetry key go to the progress service, and this method
            // returns whatever value that call yields.
            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_CASettingsProgressTitle;
                model.Message = Resources.CertificateManagement_CASettingsProgressRetrieving;

                // The facade takes an array of servers, so the single server is wrapped in a
                // one-element array; the explicit cast converts the client ServerId to the DTO
                // type.
                var certificateExists = await certificateAuthorityFacade.IsSetAsync(new[] { (Walc.ServerIdDto)serverId });
                // A null reply gives false. Otherwise the result is true only when every returned
                // flag is true, and an empty reply gives true, as All does on an empty sequence.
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

                return await certificateAuthorityFacade.GetIfPassphraseExistsAsync((Walc.ServerIdDto)serverId);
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

                return await certificateAuthorityFacade.GetCertificateAsync((Walc.ServerIdDto)serverId);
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
                // Registers a failure text on the progress model for the Exception type before the
                // export runs, so it is already in place if the call throws.
                model.AddErrorMessage<Exception>(Resources.CertificateManagement_RetrieveCertificate_Failed);

                // withPrivateKey is passed through unchanged, and the wrapper's token is forwarded
                // so the export can be cancelled.
                return await certificateAuthorityFacade.GetCertificateExportAsync((Walc.ServerIdDto)serverId, withPrivateKey, ct);
            }, UserInteractionTelemetryResources.RetrievingCertificateAuthorityCertificateExport);
        }

        /// <summary>
        /// Worker for every passphrase-based 802.1X enable and every 802.1X disable in this class:
        /// the wrappers pass a passphrase with enable true, or null with enable false.
        /// </summary>
        public async Task<bool> StartEnableDot1XJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices,
            string certificateAuthorityPassphrase, bool enable)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            Log.Info("Enabling IEEE 802.1X");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                // The title is the same in both branches; only the progress message depends on
                // enable.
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

                // Each device becomes an IdDto built from the view model's ServerId and the Id of
                // its DeviceId, whereas the HTTPS worker passes DeviceId itself. The sequence is
                // enumerated inside the lambda, so a deferred query runs only when the progress
                // service invokes it.
                var devicesDto = devices.Select(device => new WcaCom.IdDto(device.ServerId, device.DeviceId.Id)).ToList();
                // The facade call's outcome is not inspected: an exception propagates into the
                // progress service, and a normal return makes the lambda report true.
                await certificateFacade.StartEnableDisableDot1XRootJobAsync(devicesDto, enable, certificateAuthorityPassphrase, ct);

                return true;

            }, enable ? UserInteractionTelemetryResources.EnableIeee : UserInteractionTelemetryResources.DisableIeee);
        }

        /// <summary>
        /// Here enable may be true or false, and no passphrase is ever passed.
        /// </summary>
        public Task<bool> StartEnableOrDisableHttpsJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, bool enable)
        {
            return StartEnableHttpsJobAsync(viewModelHost, devices, enable, null);
        }

        /// <summary>
        /// HTTPS enable that forwards the caller's CA passphrase unchanged.
        /// </summary>
        public Task<bool> StartEnableHttpsJobUsingCAAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase)
        {
            return StartEnableHttpsJobAsync(viewModelHost, devices, true, certificateAuthorityPassphrase);
        }

        public Task<bool> StartEnableDot1XJobUsingCACertAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices, string certificateAuthorityPassphrase)
        {
            return StartEnableDot1XJobAsync(viewModelHost, devices, certificateAuthorityPassphrase, true);
        }

        /// <summary>
        /// Starts the HTTPS job first and the 802.1X job only if that call returned true, because
        /// &amp;&amp; short-circuits. The two run as separate progress sessions, and devices is
        /// enumerated once by each, so pass a materialized list.
        /// </summary>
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

        /// <summary>
        /// Reverses the enable order: 802.1X is disabled first, and HTTPS only if that call
        /// returned true.
        /// </summary>
        public async Task<bool> StartDisableCombinedJobAsync(IViewModelBase viewModelHost, IEnumerable<DeviceViewModel> devices)
        {
            return await StartEnableDot1XJobAsync(viewModelHost, devices, null, false)
                && await StartEnableHttpsJobAsync(viewModelHost, devices, false, null);
        }

        /// <summary>
        /// These settings getters and setters call the facades directly, without progress or
        /// telemetry; the host is only null-checked.
        /// </summary>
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

        public Task<WcaCert.CertificateSettingsDto> GetCertificateSettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();
            return certificateFacade.GetCertificateSettingsAsync((Walc.ServerIdDto)serverId);
        }

        public async Task<bool> SetCertificateSettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, WcaCert.CertificateSettingsDto settings)
        {
            viewModelHost.RequiresNotNull();
            // The setters pass CancellationToken.None and return true once the facade call
            // completes, so a failure surfaces as an exception, never as false.
            await certificateFacade.SetCertificateSettingsAsync((Walc.ServerIdDto)serverId, settings, CancellationToken.None);
            return true;
        }

        public Task<WcaCert.SecuritySettingsDto> GetSecuritySettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId)
        {
            viewModelHost.RequiresNotNull();
            return dot1XCertificateFacade.GetSecuritySettingsAsync((Walc.ServerIdDto)serverId);
        }

        public async Task<bool> SetSecuritySettingsAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, WcaCert.SecuritySettingsDto settings)
        {
            viewModelHost.RequiresNotNull();
            await dot1XCertificateFacade.SetSecuritySettingsAsync((Walc.ServerIdDto)serverId, settings, CancellationToken.None);
            return true;
        }

        public Task<bool> StartSetDot1XSettingsJobAsync(IViewModelBase viewModelHost, Telvonex.ClientCommunication.Servers.ServerId serverId, WcaCert.Dot1XSettingsDto settings)
        {
            viewModelHost.RequiresNotNull();
            // Returns the facade's own boolean rather than a fixed true.
            return dot1XCertificateFacade.StartSetDot1XSettingsRootJobAsync((Walc.ServerIdDto)serverId, settings, CancellationToken.None);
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

                // Devices go to the facade as their DeviceId values, unlike the IdDto list built
                // by the 802.1X worker.
                var devicesDto = devices.Select(device => device.DeviceId).ToList();
                // certificateAuthorityPassphrase is null for every disable and for
                // StartEnableOrDisableHttpsJobAsync. It is set only by the CA-based enables.
                await certificateFacade.StartEnableDisableHttpsRootJobAsync(devicesDto, enable, certificateAuthorityPassphrase, ct);

                return true;

            }, enable ? UserInteractionTelemetryResources.EnablingHttps : UserInteractionTelemetryResources.DisablingHttps);
        }

        /// <summary>
        /// Runs without a host, progress or null checks. Each device must have a non-null Device,
        /// since its DeviceConnection is read with the null-forgiving operator. The facade's reply
        /// is copied into a list.
        /// </summary>
        public async Task<IList<WcaCert.CertificateManagementResultDto>> GetActiveHttpsCertificatesAsync(IReadOnlyList<DeviceViewModel> devices)
        {
            var requests = devices.Select(dm => new WcaCert.CertificateManagementRequestDto(dm.DeviceId, dm.Device!.DeviceConnection)).ToList();
            return (await certificateFacade.GetActiveHttpsCertificateOnDevicesManagementAsync(requests, CancellationToken.None)).ToList();
        }

        public async Task<IList<CertificateDeviceViewModel>> TryGetCertificatesAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            // An empty device list returns an empty list without opening a progress session.
            if (!devices.Any())
            {
                return new List<CertificateDeviceViewModel>();
            }

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_RetrieveCertificatesProgress;

                // One facade call covers all the given devices, whatever server they belong to.
                var certificates = await certificateFacade.GetAllCertificatesOnDevicesAsync(devices.Select(device => device.DeviceId).ToList(), ct);
                // A null or empty reply yields an empty list.
                if (certificates == null || !certificates.Any())
                {
                    return new List<CertificateDeviceViewModel>();
                }

                var deviceCertificates = new List<CertificateDeviceViewModel>();
                foreach (var manageableDeviceWithCertificate in certificates)
                {
                    // Each returned entry is matched back to an input device by DeviceId equality,
                    // and the first match wins. Entries whose device is not in the input list add
                    // nothing to the result.
                    var device = devices.FirstOrDefault(d => d.DeviceId == manageableDeviceWithCertificate.DeviceId);
                    var certificateViewModel = viewModelFactory.CreateCertificateViewModel(manageableDeviceWithCertificate.DeviceCertificateDto);
                    if (device != null)
                    {
                        // Device must be non-null for every matched view model. The name is turned
                        // into text and passed with the MAC address and connection.
                        var certificateDeviceParameter = new CertificateDeviceParameters(device.Name.ToString(), device.MacAddress, device.Device!.DeviceConnection);
                        var certificateDeviceViewModel = certificateDeviceProvider(certificateDeviceParameter, certificateViewModel);
                        // DeviceId is assigned after construction because the parameters passed
                        // carry no id; StartDeleteCertificatesJobAsync later groups by this value.
                        certificateDeviceViewModel.DeviceId = device.DeviceId;
                        deviceCertificates.Add(certificateDeviceViewModel);
                    }
                }
                return deviceCertificates;

            }, UserInteractionTelemetryResources.RetrievingCertificates);
        }

        /// <summary>
        /// Builds one delete request per server from CertificateDeviceViewModel items such as those
        /// TryGetCertificatesAsync produces. An empty list returns false without a progress
        /// session.
        /// </summary>
        public async Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<CertificateDeviceViewModel> deviceCertificates)
        {
            viewModelHost.RequiresNotNull();
            deviceCertificates.RequiresNotNull();

            if (!deviceCertificates.Any())
            {
                return false;
            }

            Log.Info("Starting delete certificates job.");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_DeleteProgress;

                // Pools every certificate DTO of every selected item by the server it names, so
                // each server key lists all DTOs selected on that server, whichever device they
                // came from.
                var serverCertificateMap = deviceCertificates
                    .Select(cert => cert.CertificateViewModel)
                    .SelectMany(cert => cert.CertificateDtos)
                    .GroupBy(dto => dto.ServerId)
                    .ToDictionary(group => group.Key, group => group.ToList());

                var deleteCertificatesDtos = new List<WcaCert.DeleteCertificatesDto>();
                // For example, d1 holding certificate 7 and d2 holding certificate 8, both on
                // server S1, give one request (S1, [d1.Id, d2.Id], [7, 8]). Every certificate id
                // pooled for a server is sent with every device of that server, not as per-device
                // pairs.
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
                        // A server that has devices but no pooled certificates is logged and left
                        // out of the request list.
                        Log.Info($"No certificates found for server: {deviceGroup.Key}");
                    }
                }
                // Called even when every server was skipped; the list is then empty.
                await certificateFacade.StartDeleteCertificatesRootJobAsync(deleteCertificatesDtos, ct);

                return true;

            }, UserInteractionTelemetryResources.DeleteCertificate);
        }

        /// <summary>
        /// Overload that takes certificates grouped by thumbprint, as
        /// TryGetCertificatesToDeleteAsync builds them, with the devices passed separately. Empty
        /// certificates return false without a progress session. An empty device list still starts
        /// a job, but with no requests.
        /// </summary>
        public async Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<DeviceViewModel> devices, IList<Delete.CertificateViewModel> certificates)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();
            certificates.RequiresNotNull();

            if (!certificates.Any())
            {
                return false;
            }

            Log.Info("Starting delete certificates job.");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_DeleteProgress;

                // One delete DTO per server: that server's devices with the checked certificates held there.
                var deleteCertificatesDtos = new List<WcaCert.DeleteCertificatesDto>();
                foreach (var deviceGroup in devices.Select(d => d.DeviceId).GroupBy(device => device.ServerId))
                {
                    // Takes the ids of the selected DTOs that sit on this group's server, and
                    // Distinct keeps each id once even if several DTOs carry it. For example, DTOs
                    // (S1, 4), (S1, 4) and (S2, 9) with devices on S1 give ids [4] for S1.
                    var certificateIds = certificates.SelectMany(cert => cert.CertificateDtos)
                        .Where(dto => dto.ServerId == deviceGroup.Key).Select(dto => dto.Id).Distinct().ToList();
                    // Servers whose devices have no selected certificate are left out without
                    // logging.
                    if (certificateIds.Any())
                    {
                        deleteCertificatesDtos.Add(new WcaCert.DeleteCertificatesDto(deviceGroup.Key, deviceGroup.Select(d => d.Id).ToList(), certificateIds));
                    }
                }
                await certificateFacade.StartDeleteCertificatesRootJobAsync(deleteCertificatesDtos, ct);
                return true;

            }, UserInteractionTelemetryResources.DeleteCertificate);
        }

        public async Task<IReadOnlyList<Delete.CertificateViewModel>> TryGetCertificatesToDeleteAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            // An empty device list returns an empty list without a progress session.
            if (!devices.Any())
            {
                return new List<Delete.CertificateViewModel>();
            }

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_RetrieveCertificatesProgress;

                var certificates = await certificateFacade.GetAllCertificatesOnDevicesAsync(devices.Select(device => device.DeviceId).ToList(), ct);
                // A null reply is treated as empty. Certificates are grouped by Thumbprint, so one
                // view model stands for a certificate found on several devices or servers and
                // keeps every matching DTO; three devices sharing a thumbprint give one item
                // holding three DTOs.
                return (IReadOnlyList<Delete.CertificateViewModel>)(certificates ?? new List<WcaCert.Dot1XCertificateDto>())
                    .GroupBy(certificate => certificate.Thumbprint)
                    .Select(group => new Delete.CertificateViewModel(group.ToList()))
                    .ToList();

            }, UserInteractionTelemetryResources.RetrievingCertificates);
        }

        public async Task<IReadOnlyList<DeviceCertificateViewModel>> TryGetAllCertificatesAsync(IViewModelBase viewModelHost, IReadOnlyList<DeviceViewModel> devices)
        {
            viewModelHost.RequiresNotNull();
            devices.RequiresNotNull();

            if (!devices.Any())
            {
                return new List<DeviceCertificateViewModel>();
            }

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_RetrieveCertificatesProgress;

                // Each reply entry carries a ServerId, that server's Certificates, and
                // DeviceCertificateMappings from a device id to certificate ids.
                var certificatesForDevices = await certificateFacade.GetAllCertificatesOnEachDeviceAsync(devices.Select(device => device.DeviceId).ToList(), ct);
                var rows = new List<DeviceCertificateViewModel>();
                // A null reply yields an empty row list.
                foreach (var certificatesForDevice in certificatesForDevices ?? new List<WcaCert.CertificatesForDevicesDto>())
                {
                    foreach (var mapping in certificatesForDevice.DeviceCertificateMappings)
                    {
                        // A device matches only when its Id equals the mapping's device id and its
                        // ServerId equals the entry's server. Mappings for devices not in the
                        // input list are skipped.
                        var device = devices.FirstOrDefault(d => d.DeviceId.Id == mapping.DeviceId && d.DeviceId.ServerId == certificatesForDevice.ServerId);
                        if (device == null)
                        {
                            continue;
                        }

                        // Produces one row per device and certificate pair. For example,
                        // certificates 1 and 2 with mappings d5 to [1, 2] and d6 to [2] give three
                        // rows, and a mapped id with no certificate in the entry adds no row.
                        foreach (var certificate in certificatesForDevice.Certificates.Where(c => mapping.CertificateIds.Contains(c.Id)))
                        {
                            // Copies the fields into a new DeviceCertificateDto for each row, so
                            // rows sharing a certificate do not share this object. Null Details
                            // become an empty list.
                            rows.Add(new DeviceCertificateViewModel(device, new WcaCert.DeviceCertificateDto
                            {
                                Id = certificate.Id,
                                Thumbprint = certificate.Thumbprint,
                                CertificateType = certificate.CertificateType,
                                Issuer = certificate.Issuer,
                                Subject = certificate.Subject,
                                ValidTo = certificate.ValidTo,
                                ValidityPeriodStatus = certificate.ValidityPeriodStatus,
                                Details = certificate.Details?.ToList() ?? new List<WcaCert.CertificateDetailsDto>()
                            }));
                        }
                    }
                }
                return (IReadOnlyList<DeviceCertificateViewModel>)rows;

            }, UserInteractionTelemetryResources.RetrievingCertificates);
        }

        /// <summary>
        /// Installs only, with no HTTPS or 802.1X enable, and the CA and CS entry points pass
        /// identical flags. The sequence is copied to a list first, so a null argument throws from
        /// ToList before the worker's check runs.
        /// </summary>
        public Task<bool> StartInstallCACertificatesJobAsync(IViewModelBase viewModelHost, IEnumerable<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates.ToList(), false, false);
        }

        public Task<bool> StartInstallCSCertificatesJobAsync(IViewModelBase viewModelHost, IEnumerable<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates.ToList(), false, false);
        }

        /// <summary>
        /// Installs, then starts both the HTTPS and 802.1X enable jobs;
        /// StartEnableCombinedJobUsingCombinedCertAsync passes the same flags.
        /// </summary>
        public Task<bool> StartEnableCombinedJobAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates, true, true);
        }

        public Task<bool> StartEnableCombinedJobUsingCombinedCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates, true, true);
        }

        /// <summary>
        /// Installs, then enables 802.1X only.
        /// </summary>
        public Task<bool> StartEnableDot1XJobUsingClientCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates, false, true);
        }

        /// <summary>
        /// Installs, then enables HTTPS only.
        /// </summary>
        public Task<bool> StartEnableHttpsJobUsingServerCertAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates)
        {
            return StartInstallCertificatesJobAsync(viewModelHost, certificates, true, false);
        }

        /// <summary>
        /// Installs each certificate on its target devices (one request per server), then enables HTTPS and/or 802.1X
        /// on those devices with the installed certificates (no CA passphrase).
        /// </summary>
        private async Task<bool> StartInstallCertificatesJobAsync(IViewModelBase viewModelHost, IList<Install.PreInstallCertificateViewModel> certificates, bool enableHttps, bool enableDot1X)
        {
            viewModelHost.RequiresNotNull();
            certificates.RequiresNotNull();

            // An empty list returns false without a progress session or any facade call.
            if (!certificates.Any())
            {
                return false;
            }

            Log.Info("Starting install certificates job.");

            return await progressService.ShowProgressWithTelemetryAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_ViewCertificatesTitle;
                model.Message = Resources.CertificateManagement_PreInstall_Progress;

                // Builds one request per certificate and server: each certificate's target devices
                // are grouped by server, and every group gets the file path, raw data, converted
                // type and password. For example, certificate X on d1 and d2 of S1 and d3 of S2,
                // plus certificate Y on d1, give three requests.
                var requests = certificates
                    .SelectMany(cert => cert.TargetDevices.GroupBy(device => device.DeviceId.ServerId).Select(group => new WcaCert.InstallCertificateRequestDto(
                        group.Key,
                        group.Select(device => device.DeviceId.Id).ToList(),
                        new WcaCert.CertificateFileDto(cert.FilePath, cert.CertificateRawData, Converter.ToCertificateTypeDto(cert.CertificateType), cert.Password))))
                    .ToList();
                // Awaited before the enable calls, so the install start request goes out first.
                await certificateFacade.StartInstallCertificatesRootJobAsync(requests, ct);

                // Collects the target devices of all certificates, each once by DeviceId equality,
                // so a device targeted by two certificates receives each enable job once.
                var devices = certificates.SelectMany(cert => cert.TargetDevices).Select(device => device.DeviceId).Distinct().ToList();
                if (enableHttps)
                {
                    // When both flags are set, HTTPS is started before 802.1X, with each call
                    // awaited in turn.
                    await certificateFacade.StartEnableDisableHttpsRootJobAsync(devices, true, null, ct);
                }
                if (enableDot1X)
                {
                    await certificateFacade.StartEnableDisableDot1XRootJobAsync(devices, true, null, ct);
                }

                // True only means the start requests returned. The jobs run after this call.
                return true;

            }, UserInteractionTelemetryResources.ReadingCertificates);
        }
    }
}
