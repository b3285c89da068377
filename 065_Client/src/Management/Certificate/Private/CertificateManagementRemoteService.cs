/*
 * Runs certificate install, delete and inventory operations against a server through the
 * certificate facade, each one inside a progress dialog that the progress service shows over the
 * host view model. The two install methods read each chosen file from disk and send it with its
 * target devices. The delete method sends certificate ids and device ids together. The inventory
 * path goes from GetAllCertificatesAsync to the private GetCertificatesAsync, and then to the
 * helpers that turn the server's device-to-certificate mappings into per-device rows. The helpers
 * add placeholder rows for any Client or CA slot a device lacks.
 * IsCertificateInventoryOperationInProgress is the only state that changes after construction, and
 * only the inventory call sets it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.Certificate.Delete;
using Client.Management.Certificate.Install;
using Client.Management.Certificate.Inventory;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using CertificateType = Client.Management.Certificate.Inventory.CertificateType;

namespace Client.Management.Certificate.Private
{
    [SingleInstance]
    public class CertificateManagementRemoteService : ICertificateManagementRemoteService
    {
        private readonly IProgressService progressService;
        private readonly IDeviceCache deviceCache;
        private readonly IDot1XCertificateFacade certificateFacade;
        /// <summary>
        /// Turns a certificate DTO into the row model used by the delete flow, one per DTO returned
        /// by GetAllCertificatesOnDevicesAsync.
        /// </summary>
        private readonly Func<Dot1XCertificateDto, Delete.CertificateViewModel> certificateViewModelProvider;
        /// <summary>
        /// Builds a row for a device that holds no certificate of the given type; the inventory
        /// helpers use it for the missing Client and CA slots.
        /// </summary>
        private readonly Func<DeviceViewModel, CertificateType, DeviceCertificateViewModel> deviceCertProvider;
        /// <summary>
        /// Builds a row for an actual certificate on a device; the DTO argument can be null when
        /// the certificate id is not found among the server's certificates.
        /// </summary>
        private readonly Func<DeviceViewModel, Dot1XCertificateDto, DeviceCertificateViewModel> deviceCertProvider2;

        public CertificateManagementRemoteService(
            IProgressService progressService,
            IDeviceCache deviceCache,
            IDot1XCertificateFacade certificateFacade,
            Func<Dot1XCertificateDto, Delete.CertificateViewModel> certificateViewModelProvider,
            Func<DeviceViewModel, CertificateType, DeviceCertificateViewModel> deviceCertProvider,
            Func<DeviceViewModel, Dot1XCertificateDto, DeviceCertificateViewModel> deviceCertProvider2)
        {
            this.progressService = progressService;
            this.deviceCache = deviceCache;
            this.certificateFacade = certificateFacade;
            this.certificateViewModelProvider = certificateViewModelProvider;
            this.deviceCertProvider = deviceCertProvider;
            this.deviceCertProvider2 = deviceCertProvider2;
        }

        /// <summary>
        /// True only while GetAllCertificatesAsync runs; the finally block resets it on success, on
        /// exception and on cancellation alike.
        /// </summary>
        public bool IsCertificateInventoryOperationInProgress { get; private set; }

        public async Task<bool> StartInstallCACertificatesJobAsync(ServerId serverId, IViewModelBase viewModelHost, IList<PreInstallCertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(viewModelHost);
            Parameter.RequiresNotNull(certificates);

            // An empty list returns false at once, so no progress dialog is shown and the facade
            // is not called.
            if (!certificates.Any())
            {
                return false;
            }

            // The method's result is whatever ShowProgressAsync yields; the lambda itself returns
            // true only after the facade call has completed.
            return await progressService.ShowProgressAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_InstallCATitle;
                model.Message = Resources.CertificateManagement_InstallCSProgress;

                var activationRequest = new List<InstallCertificateRequestDto>();
                foreach (var c in certificates)
                {
                    // Reads the whole file synchronously inside the progress lambda, so a missing
                    // or unreadable path throws here, before anything reaches the server.
                    var certFile = new CertificateFileDto(c.FilePath, File.ReadAllBytes(c.FilePath), c.CertificateType, c.Password);
                    // Each certificate keeps its own TargetDevices, so one request can send
                    // different files to different device sets.
                    activationRequest.Add(new InstallCertificateRequestDto(certFile, c.TargetDevices));
                }

                await certificateFacade.StartInstallCertificatesRootJobAsync(
                    serverId,
                    activationRequest,
                    ct);
                return true;
            });
        }

        /// <summary>
        /// Uses the same facade call as the CA install; the certificate type travels inside each
        /// CertificateFileDto.
        /// </summary>
        public async Task<bool> StartInstallCSCertificatesJobAsync(ServerId serverId, IViewModelBase viewModelHost, IList<PreInstallCertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(viewModelHost);
            Parameter.RequiresNotNull(certificates);

            if (!certificates.Any())
            {
                return false;
            }

            return await progressService.ShowProgressAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_InstallCSTitle;
                model.Message = Resources.CertificateManagement_InstallCSProgress;

                var activationRequest = new List<InstallCertificateRequestDto>();
                foreach (var c in certificates)
                {
                    var certFile = new CertificateFileDto(c.FilePath, File.ReadAllBytes(c.FilePath), c.CertificateType, c.Password);
                    activationRequest.Add(new InstallCertificateRequestDto(certFile, c.TargetDevices));
                }

                await certificateFacade.StartInstallCertificatesRootJobAsync(
                    serverId,
                    activationRequest,
                    ct);
                return true;
            });
        }

        public async Task<bool> StartDeleteCertificatesJobAsync(IViewModelBase viewModelHost, IList<DeviceViewModel> devices, IList<Delete.CertificateViewModel> certificates)
        {
            Parameter.RequiresNotNull(viewModelHost);
            Parameter.RequiresNotNull(devices);
            Parameter.RequiresNotNull(certificates);

            // Both lists must be non-empty, because the facade call needs at least one certificate
            // and at least one device.
            if (!devices.Any() || !certificates.Any())
            {
                return false;
            }

            return await progressService.ShowProgressAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_DeleteTitle;
                model.Message = Resources.CertificateManagement_DeleteProgress;

                // The server is taken from the first device only, so every device id below is sent
                // to that one server.
                var serverId = devices.First().ServerId;
                var deviceIds = devices.Select(d => d.DeviceId.Id).ToList();
                // The ids go as two separate lists, and the facade decides how certificates pair
                // with devices.
                var certificateIds = certificates.Select(cert => cert.CertificateId).ToList();

                await certificateFacade.StartDeleteCertificatesRootJobAsync(
                    serverId,
                    certificateIds,
                    deviceIds,
                    ct);
                return true;
            });
        }

        public async Task<IReadOnlyList<Delete.CertificateViewModel>> GetCertificatesAsync(IViewModelBase viewModelHost, IList<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(viewModelHost);
            Parameter.RequiresNotNull(devices);

            // The empty result is returned without showing a progress dialog.
            if (!devices.Any())
            {
                return new List<Delete.CertificateViewModel>();
            }

            return await progressService.ShowProgressAsync(viewModelHost, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_DeleteTitle;
                model.Message = Resources.CertificateManagement_CertificateInventoryProgress;

                var deviceIds = devices.Select(device => device.DeviceId.Id).ToList();
                var serverId = devices.First().ServerId;

                var certificatesOnDevices = await certificateFacade.GetAllCertificatesOnDevicesAsync(serverId, deviceIds, ct);
                // A null or empty reply from the facade both produce an empty list rather than
                // null.
                if (certificatesOnDevices == null || !certificatesOnDevices.Any())
                {
                    return new List<Delete.CertificateViewModel>();
                }

                // Gives one delete-row per DTO, in the facade's order; the List is returned as the
                // IReadOnlyList.
                return certificatesOnDevices.Select(dto => certificateViewModelProvider(dto)).ToList();
            });
        }

        public async Task<IReadOnlyList<DeviceCertificateViewModel>> GetAllCertificatesAsync(IViewModelBase viewModelHost, IList<DeviceViewModel> devices)
        {
            Parameter.RequiresNotNull(viewModelHost);
            Parameter.RequiresNotNull(devices);

            try
            {
                // The flag is set before the empty check, and the finally block still clears it
                // when an empty list returns early.
                IsCertificateInventoryOperationInProgress = true;

                if (!devices.Any())
                {
                    return new List<DeviceCertificateViewModel>();
                }

                return await progressService.ShowProgressAsync(viewModelHost, async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_CertificateInventoryTitle;
                    model.Message = Resources.CertificateManagement_CertificateInventoryProgress;

                    var serverId = devices.First().ServerId;
                    // Passes the dialog's cancellation token on, so cancelling the progress dialog
                    // also cancels the facade request.
                    return await GetCertificatesAsync(serverId, devices, ct);
                });
            }
            finally
            {
                IsCertificateInventoryOperationInProgress = false;
            }
        }

        private async Task<IReadOnlyList<DeviceCertificateViewModel>> GetCertificatesAsync(ServerId serverId, IList<DeviceViewModel> devices, CancellationToken ct)
        {
            Parameter.RequiresNotNull(devices);

            // The set removes duplicate device ids and then serves as the list of devices not yet
            // seen in any mapping.
            var deviceIds = new HashSet<int>(devices.Select(d => d.DeviceId.Id));

            var certificatesOnDevices = await certificateFacade.GetAllCertificatesOnEachDeviceAsync(
                serverId,
                deviceIds.ToList(),
                ct);

            var deviceCertificateVms = new List<DeviceCertificateViewModel>();

            //Create a DeviceCertificateVm for each certificate on each device
            foreach (var dcs in certificatesOnDevices.DeviceCertificateMappings)
            {
                // For example, devices {1, 2, 3} where the mappings list device 1 with certificate
                // 10 (Client) and device 3 with no ids. Device 1 gets the certificate-10 row plus
                // a CA placeholder. Device 3 gets Client and CA placeholders.
                deviceCertificateVms.AddRange(CreateViewModelsWithCertificates(serverId, dcs, certificatesOnDevices.Certificates.ToList()));
                // Removing each mapped device leaves only the devices absent from the reply; in
                // the example that is device 2.
                deviceIds.Remove(dcs.DeviceId);
            }

            //Add all devices (one for each device) left that didn't have any certificates
            deviceCertificateVms.AddRange(CreateViewModelsWithoutCertificate(serverId, deviceIds));

            return deviceCertificateVms;
        }

        private IReadOnlyList<DeviceCertificateViewModel> CreateViewModelsWithCertificates(
            ServerId serverId,
            DeviceCertificateMappingDto deviceCertificateMappingDto,
            IList<Dot1XCertificateDto> availableCertificateDtos)
        {
            Parameter.RequiresNotNull(deviceCertificateMappingDto);
            Parameter.RequiresNotNull(availableCertificateDtos);

            var deviceCertificates = new List<DeviceCertificateViewModel>();

            var deviceHasClientCertificate = false;
            var deviceHasCaCertificate = false;

            // The device row comes from the cache by server and device id, and the same instance
            // is shared by all of this device's certificate rows.
            var deviceViewModel = deviceCache.Devices.GetDeviceViewModel(serverId, deviceCertificateMappingDto.DeviceId);
            foreach (var certificateId in deviceCertificateMappingDto.CertificateIds)
            {
                var deviceCertificateVm = CreateViewModelWithCertificate(deviceViewModel, certificateId, availableCertificateDtos);

                // Types other than Client and CA set neither flag, so such a certificate still
                // leaves both placeholders to be added.
                switch (deviceCertificateVm.CertificateType)
                {
                    case CertificateType.Client:
                        deviceHasClientCertificate = true;
                        break;
                    case CertificateType.CA:
                        deviceHasCaCertificate = true;
                        break;
                }

                deviceCertificates.Add(deviceCertificateVm);
            }

            // These two checks mean every mapped device ends up with at least one Client row and
            // one CA row, real or placeholder.
            if (!deviceHasClientCertificate)
            {
                deviceCertificates.Add(deviceCertProvider(deviceViewModel, CertificateType.Client));
            }

            if (!deviceHasCaCertificate)
            {
                deviceCertificates.Add(deviceCertProvider(deviceViewModel, CertificateType.CA));
            }

            return deviceCertificates;
        }

        private DeviceCertificateViewModel CreateViewModelWithCertificate(
            DeviceViewModel deviceViewModel,
            int certificateId,
            IList<Dot1XCertificateDto> availableCertificateDtos)
        {
            Parameter.RequiresNotNull(availableCertificateDtos);

            // Returns null when no DTO has this id, and that null is passed unchanged to
            // deviceCertProvider2.
            var certificate = availableCertificateDtos.FirstOrDefault(cert => cert.Id == certificateId);

            return deviceCertProvider2(deviceViewModel, certificate);
        }

        private IReadOnlyList<DeviceCertificateViewModel> CreateViewModelsWithoutCertificate(
            ServerId serverId,
            IEnumerable<int> deviceIds)
        {
            Parameter.RequiresNotNull(deviceIds);

            var viewModels = new List<DeviceCertificateViewModel>();
            // Each remaining device gives exactly two rows, Client then CA, matching the
            // placeholders the mapped devices get.
            foreach (var deviceId in deviceIds)
            {
                var deviceViewModel = deviceCache.Devices.GetDeviceViewModel(serverId, deviceId);

                viewModels.Add(deviceCertProvider(deviceViewModel, CertificateType.Client));
                viewModels.Add(deviceCertProvider(deviceViewModel, CertificateType.CA));
            }

            return viewModels;
        }
    }
}
