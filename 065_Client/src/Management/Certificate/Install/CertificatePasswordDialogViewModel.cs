/*
 * Collects a passphrase for certificate files, then on OK reads each file, sends the files and
 * device ids to the selected server, and stores the server's answers as PreInstallCertificates.
 * The work runs inside a progress dialog from progressService. The list property is replaced, not
 * filled, so callers should read it after OK completes.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;

namespace Client.Management.Certificate.Install
{
    public class CertificatePasswordDialogViewModel : DialogViewModelBase
    {
        private readonly IProgressService progressService;
        private readonly IDot1XCertificateFacade certificateFacade;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IReadOnlyList<DeviceViewModel> validDevices;
        private readonly IReadOnlyList<string> certificateFilePaths;
        private readonly CertificateTypeDto certificateType;

        public CertificatePasswordDialogViewModel(
            IProgressService progressService,
            IDot1XCertificateFacade certificateFacade,
            IServerSelectionService serverSelectionService,
            CertificatePasswordDialogParameters parameters)
        {
            this.progressService = progressService;
            this.certificateFacade = certificateFacade;
            this.serverSelectionService = serverSelectionService;
            validDevices = parameters.ValidDevices;
            certificateFilePaths = parameters.CertificateFilePaths;
            certificateType = parameters.CertificateType;

            // Starts empty rather than null, so the value passed into each CertificateFileDto is
            // never null if the user types nothing.
            Password = string.Empty;
            // Stays empty until OnOkAsync runs; the property is then reassigned with a new list.
            PreInstallCertificates = new List<PreInstallCertificateViewModel>();
        }

        public string Password { get => Get<string>(); set => Set(value); }

        public IReadOnlyList<PreInstallCertificateViewModel> PreInstallCertificates { get; private set; }

        protected override async Task<bool> OnOkAsync()
        {
            await progressService.ShowProgressAsync(this,
                async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_InstallCSTitle;
                    model.Message = Resources.CertificateManagement_GettingInformation;

                    // Every file gets the same certificate type and passphrase; File.ReadAllBytes
                    // throws if a path is missing or unreadable.
                    var certificates = certificateFilePaths.Convert(path => new CertificateFileDto(path, File.ReadAllBytes(path), certificateType, Password));
                    var validDeviceIds = validDevices.Convert((d) => d.DeviceId.Id);
                    // The selected server id is read at OK time and cast to ServerIdDto, and the
                    // progress dialog's cancellation token is passed through.
                    var dtos = await certificateFacade.GetPreInstallInfoCSAsync((ServerIdDto)serverSelectionService.SelectedServerId, validDeviceIds, certificates,
                        ct);
                    // The passphrase is handed to the converter along with each returned DTO.
                    PreInstallCertificates = dtos.Convert(dto => Converter.ToCertificateViewModel(dto, Password));
                });

            // Returns true once the progress call completes, without inspecting the results; the
            // caller reads PreInstallCertificates instead.
            return true;
        }
    }
}
