/*
 * Dialog view model where the user picks devices for installing a set of certificates. Devices
 * have check boxes. A command toggles the check state of the highlighted selection. On OK, one
 * install request is built for every pair of certificate and checked device, and all of them are
 * sent as one job to the selected server under a progress display.
 */
namespace Client.Management.Certificate.Management.Install
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.ServerManagement;
    using WindowsClientApi.DeviceHandling.Certificate;

    public class InstallSelectDialogViewModel : DialogViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IEnumerable<int> certificateIds;

        public InstallSelectDialogViewModel(
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IServerSelectionService serverSelectionService,
            InstallParameters installParameters)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.serverSelectionService = serverSelectionService;
            // Kept as the given sequence and enumerated again each time OK is pressed.
            this.certificateIds = installParameters.Certificates;

            this.Devices = new ObservableCollection<DeviceViewModel>(installParameters.Devices);
            // Typed as object to hold the view's selected items. CheckSelectedDevices casts them
            // to DeviceViewModel, so any other item type throws InvalidCastException.
            this.SelectedDevices = new ObservableCollection<object>();

            this.CheckSelectedDevicesCommand = new RelayCommand(this.CheckSelectedDevices);
        }

        public ObservableCollection<DeviceViewModel> Devices { get; }

        public ObservableCollection<object> SelectedDevices { get; }

        public ICommand CheckSelectedDevicesCommand { get; }

        protected override async Task<bool> OnOkAsync()
        {
            return await this.progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Client.Properties.Resources.CertificateManagement_InstallTitle;
                model.Message = Client.Properties.Resources.CertificateManagement_InstallProgress;

                // Only checked devices count. The highlighted selection does not matter here.
                var deviceIds = this.Devices.Where(device => device.IsChecked).Select(device => device.Id).ToList();
                var requests = new List<InstallRequestDto>();

                // Cross product: 2 certificates and 3 checked devices give 6 requests. With no
                // checked devices, an empty request list is still sent.
                foreach (var certificateId in this.certificateIds)
                {
                    foreach (var deviceId in deviceIds)
                    {
                        requests.Add(new InstallRequestDto(certificateId, deviceId));
                    }
                }

                var serverId = (ServerIdDto)this.serverSelectionService.SelectedServerId;
                await this.certificateFacade.StartInstallCertificatesRootJobAsync(serverId, requests, ct);

                // Reaching this point means the job was started, so the dialog may close.
                return true;
            });
        }

        private void CheckSelectedDevices()
        {
            var selectedDevices = this.SelectedDevices.Cast<DeviceViewModel>().ToList();
            // Toggle rule: if every selected device is already checked, all are unchecked;
            // otherwise all are checked. An empty selection gives All true, and so nothing
            // changes.
            var shouldBeChecked = !selectedDevices.All(device => device.IsChecked);
            selectedDevices.ForEach(device => { device.IsChecked = shouldBeChecked; });
        }
    }
}
