/*
 * Backs the dialog that confirms installation of server-matched certificate and device pairs. The
 * constructor finds the matched devices in the device cache for display. OK then submits one
 * install request per pair as a single job on the selected server, behind a progress overlay.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using Client.Properties;

namespace Client.Management.Certificate.Management.Install
{
    public class InstallDialogViewModel : DialogViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IList<MatchResultPairDto> matchResultPairList;

        /// <summary>
        /// The device cache is used only here to build the display list and is not kept in a field.
        /// </summary>
        public InstallDialogViewModel(
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IDeviceCache deviceCache,
            IServerSelectionService serverSelectionService,
            IList<MatchResultPairDto> matchResultPairList)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.serverSelectionService = serverSelectionService;
            this.matchResultPairList = matchResultPairList;

            // Pairs may repeat a device id. Filtering the cache by containment still lists each
            // cached device once. A matched device missing from the cache is not shown, but it is
            // still in the install requests.
            var deviceIds = matchResultPairList.Select(pair => pair.DeviceId).ToList();
            var cachedDeviceViewModels =
                deviceCache.Devices.GetDeviceViewModels(serverSelectionService.SelectedServerId);
            var compatibleDevices =
                cachedDeviceViewModels.Where(device => deviceIds.Contains(device.DeviceId.Id)).ToList();
            var deviceViewModels = compatibleDevices.Select(Converter.ToDeviceViewModel).ToList();
            Devices = new ObservableCollection<DeviceViewModel>(deviceViewModels);
        }

        public ObservableCollection<DeviceViewModel> Devices { get; }

        /// <summary>
        /// The install requests come from matchResultPairList, not from Devices, so the shown rows
        /// do not change what is sent.
        /// </summary>
        protected override async Task<bool> OnOkAsync()
        {
            // Only a progress result of true counts as success. Any other value, such as null,
            // makes OK report false.
            return await progressService.ShowProgressAsync<bool?>(this,
                async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_InstallTitle;
                    model.Message = Resources.CertificateManagement_InstallProgress;
                    var installRequests = matchResultPairList
                        .Select(pair => new InstallRequestDto(pair.CertificateDto.Id, pair.DeviceId))
                        .ToList();
                    await
                        certificateFacade.StartInstallCertificatesRootJobAsync(
                            (ServerIdDto) serverSelectionService.SelectedServerId,
                            installRequests, ct);
                    return true;
                }) == true;
        }
    }
}
