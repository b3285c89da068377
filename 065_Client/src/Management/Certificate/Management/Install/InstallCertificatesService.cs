/*
 * Runs certificate installation from the certificate management view. The server matches the
 * chosen certificates to devices behind a progress overlay. The match result code then decides
 * which dialog opens: the install dialog for full matches, a partial-match list, or a manual
 * device picker built from cached certificate-capable devices. Every server call and cache lookup
 * uses the currently selected server. Each dialog view model comes from a factory delegate that
 * takes the data that dialog needs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using Client.Properties;

namespace Client.Management.Certificate.Management.Install
{
    public class InstallCertificatesService : IInstallCertificatesService
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IDeviceCache deviceCache;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// These factories build each dialog's view model from its input data, such as the matched
        /// pairs or the certificate list, so the service never constructs dialogs directly.
        /// </summary>
        private readonly Func<IList<MatchResultPairDto>, InstallDialogViewModel> installProvider;
        private readonly Func<InstallParameters, InstallSelectDialogViewModel> selectProvider;
        private readonly Func<IList<CertificateViewModel>, PartialMatchDialogViewModel> partialProvider;
        private readonly Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider;

        public InstallCertificatesService(IViewService viewService, IProgressService progressService,
            IDot1XCertificateFacade certificateFacade, IDeviceCache deviceCache,
            IServerSelectionService serverSelectionService,
            Func<IList<MatchResultPairDto>, InstallDialogViewModel> installProvider,
            Func<InstallParameters, InstallSelectDialogViewModel> selectProvider,
            Func<IList<CertificateViewModel>, PartialMatchDialogViewModel> partialProvider,
            Func<Dot1XCertificateDto, CertificateViewModel> certificateViewModelProvider)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.deviceCache = deviceCache;
            this.serverSelectionService = serverSelectionService;
            this.installProvider = installProvider;
            this.selectProvider = selectProvider;
            this.partialProvider = partialProvider;
            this.certificateViewModelProvider = certificateViewModelProvider;
        }

        /// <summary>
        /// A null match result from the progress run ends the flow silently, and no dialog or
        /// message is shown.
        /// </summary>
        public async Task MatchAndInstallDeviceCertificatesAsync(IViewModelBase owner, IEnumerable<CertificateViewModel> certificates)
        {
            var matchResults = await MatchCertificatesToDevicesAsync(owner, certificates);
            if (matchResults == null)
            {
                return;
            }

            var matchResultCode = matchResults.MatchResultCode;
            var matchResultPairList = matchResults.MatchResultPairs;
            // A result code outside the four handled cases falls through the switch, and nothing
            // happens.
            switch (matchResultCode)
            {
                case MatchResultCodeDto.SuccessfulMatch:
                    OpenInstallDialog(owner, certificates, matchResultPairList);
                    break;
                case MatchResultCodeDto.PartialMatch:
                    OpenPartialMatchDialog(matchResultPairList);
                    break;
                case MatchResultCodeDto.NoMatchOnlyPartialOrRootCA:
                    // Only the first certificate is offered for manual device selection. This
                    // throws if the sequence is empty.
                    OpenInstallSelectDialog(owner, certificates.First(),
                        GetCompatibleCachedDevices());
                    break;
                case MatchResultCodeDto.NoMatch:
                    viewService.ShowMessageBox(owner, Resources.CertificateManagement_InstallNoMatch,
                        Resources.CertificateManagement_InstallTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    break;
            }
        }

        /// <summary>
        /// A CA certificate skips server matching and goes straight to the device picker.
        /// </summary>
        public void InstallCACertificate(IViewModelBase owner, CertificateViewModel certificate)
        {
            OpenInstallSelectDialog(owner, certificate,
                GetCompatibleCachedDevices());
        }

        private async Task<MatchResultDto> MatchCertificatesToDevicesAsync(IViewModelBase owner,
            IEnumerable<CertificateViewModel> certificates)
        {
            // The facade call runs inside the progress overlay with the overlay's cancellation
            // token. Its result is passed back through ShowProgressAsync.
            return await progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                model.Title = Resources.CertificateManagement_InstallTitle;
                model.Message = Resources.CertificateManagement_MatchProgress;
                var result =
                    await certificateFacade.MatchCertificatesToDevicesAsync((ServerIdDto) serverSelectionService.SelectedServerId,
                        certificates.Select(c => new CertificateIdDto(c.CertificateId)).ToList(), ct);
                return result;
            });
        }

        /// <summary>
        /// Devices without certificate support are dropped. ToList materialises the result once, so
        /// the later per-device filtering does not rerun the cache query.
        /// </summary>
        private IEnumerable<DeviceViewModel> GetCompatibleCachedDevices()
        {
            return deviceCache.Devices
                .GetDeviceViewModels(serverSelectionService.SelectedServerId)
                .Where(device => device.HasCertificateSupport)
                .Select(Converter.ToDeviceViewModel)
                .ToList();
        }

        /// <summary>
        /// Shows the install dialog only for pairs whose certificate is not already on the paired
        /// device. If every pair is already installed, an information message is shown instead.
        /// </summary>
        private void OpenInstallDialog(IViewModelBase owner,
            IEnumerable<CertificateViewModel> certificates,
            IList<MatchResultPairDto> matchResultPairList)
        {
            IList<MatchResultPairDto> matchedPairsToInstall = new List<MatchResultPairDto>();
            foreach (var pair in matchResultPairList)
            {
                // Single requires exactly one certificate in the caller's set with the pair's
                // certificate id. A missing or duplicated id throws.
                var cert = certificates.Single(c => c.CertificateId == pair.CertificateDto.Id);
                if (!cert.DevicesInstalledOn.Contains(d => d.DeviceId.Id == pair.DeviceId))
                {
                    matchedPairsToInstall.Add(pair);
                }
            }
            
            // Example: three matched pairs where one certificate already lists its paired device
            // leave two pairs. The dialog opens with those two.
            if (matchedPairsToInstall.Any())
            {
                var dialog = installProvider(matchedPairsToInstall);
                viewService.ShowDialog<InstallDialog>(dialog);
            }
            else
            {
                viewService.ShowMessageBox(owner, Resources.CertificateManagement_InstallMatch_AlreadyInstalled,
                    Resources.CertificateManagement_InstallTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void OpenInstallSelectDialog(IViewModelBase owner, CertificateViewModel certificate,
            IEnumerable<DeviceViewModel> compatibleDevices)
        {
            // This projection is lazy, so it is re-evaluated for every compatible device in the
            // filter below.
            var devicesInstalledOn = certificate.DevicesInstalledOn.Select(Converter.ToDeviceViewModel);

            // Devices that already carry this certificate, compared by integer Id, are removed
            // from the selectable list.
            var filterableDevices = compatibleDevices
                .Where(device => !devicesInstalledOn.Contains(deviceInstalledOn =>
                        deviceInstalledOn.Id == device.Id))
                .ToList();

            if (filterableDevices.Any())
            {
                // The picker always receives a one-element certificate id list with the devices
                // that can still take it.
                var dialog = selectProvider(new InstallParameters(new List<int> {certificate.CertificateId},
                    filterableDevices));
                viewService.ShowDialog<InstallSelectDialog>(dialog);
            }
            else
            {
                viewService.ShowMessageBox(owner, Resources.CertificateManagement_InstallSelect_AlreadyInstalled,
                    Resources.CertificateManagement_InstallTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void OpenPartialMatchDialog(IList<MatchResultPairDto> matchResultPairList)
        {
            var partialMatches = matchResultPairList
                .Where(pair => pair.DeviceId == -1)
                .Select(pair => certificateViewModelProvider(pair.CertificateDto))
                .ToList();
            var dialog = partialProvider(partialMatches);
            viewService.ShowDialog<PartialMatchDialog>(dialog);
        }
    }
}
