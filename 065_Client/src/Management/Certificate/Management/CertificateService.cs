/*
 * Shows a confirmation prompt for deleting the selected device certificates and then deletes them
 * on the selected server behind a progress display. The prompt text is chosen by whether any
 * selected certificate still lists devices it is installed on. After a Yes answer, the certificate
 * ids go to the certificate facade in one call. A failed call closes the progress display and
 * shows an error box. The returned flag reports only that the user confirmed, so callers use it to
 * decide whether to reload the list.
 */
extern alias Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Certificate;
using IViewService = Telvonex.UI.Mvvm.IViewService;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Client.Management.Certificate.Management
{
    public class CertificateService : ICertificateService
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly IDot1XCertificateFacade certificateFacade;

        public CertificateService(IViewService viewService,
            IProgressService progressService,
            IServerSelectionService serverSelectionService,
            IDot1XCertificateFacade certificateFacade)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.serverSelectionService = serverSelectionService;
            this.certificateFacade = certificateFacade;
        }

        public async Task<bool> DeleteCertificatesAsync(IViewModelBase owner, IReadOnlyList<CertificateViewModel> selectedCertificates)
        {
            // Set only after a Yes answer and never reset, so the result stays true even when the
            // server reports a failed delete.
            var wasConfirmed = false;
            // The predicate marks a certificate as in use when its DevicesInstalledOn list has any
            // entry, which switches the prompt to the installed-on-devices warning.
            var usedByDevices = selectedCertificates.Contains(certificate => certificate.DevicesInstalledOn.Any());
            var confirmationMessage = usedByDevices ? Resources.CertificateManagement_DeleteConfirmation_Installed : Resources.CertificateManagement_DeleteConfirmation;
            var confirmation = this.viewService.ShowMessageBox(owner,
                confirmationMessage,
                Resources.CertificateManagement_DeleteTitle,
                MessageBoxButton.YesNo,
                MessageBoxImage.Exclamation);
            if (confirmation == MessageBoxResult.Yes)
            {
                Log.Info("Deleting certificates");
                wasConfirmed = true;
                await this.progressService.ShowProgressAsync(owner, async (model, ct) =>
                {
                    model.Title = Resources.CertificateManagement_DeleteTitle;
                    model.Message = Resources.CertificateManagement_DeleteProgress;

                    var certificateIds = selectedCertificates
                        .Select(certificate => new CertificateIdDto(certificate.CertificateId))
                        .ToList();

                    // One request carries every selected id, and the progress display's
                    // cancellation token is passed through.
                    var success = await this.certificateFacade.DeleteCertificatesAsync((ServerIdDto)this.serverSelectionService.SelectedServerId, certificateIds, ct);
                    if (!success)
                    {
                        // The progress display is hidden first, so the error box is not shown
                        // behind or alongside it.
                        model.Hide();
                        this.viewService.ShowMessageBox(owner, Resources.CertificateManagement_DeleteFailed, Resources.CertificateManagement_DeleteTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                });
            }

            return wasConfirmed;
        }
    }
}
