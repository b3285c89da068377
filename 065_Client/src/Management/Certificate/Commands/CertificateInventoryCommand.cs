/*
 * Opens a shared, non-modal certificate inventory window for the selected devices. Execute starts
 * ExecuteAsync without waiting for it. That method filters the devices and refuses while an
 * inventory operation is running. It then reuses the open window's view model once the user
 * confirms its devices will be replaced, or creates a new one, and fills it with the fetched
 * certificates. The static field holds the open window's view model across every instance of this
 * command and is cleared by the window's Closed event, so at most one inventory window is shown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Application.Settings;
using Client.Management.Certificate.Inventory;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;

namespace Client.Management.Certificate.Commands
{
    internal class CertificateInventoryCommand : CertificateCommandBase
    {
        private readonly ICertificateManagementRemoteService certificateManagementRemoteService;
        private readonly Func<CertificateInventoryDialogViewModel> inventoryProvider;

        /// <summary>
        /// Static, so it is shared by every instance of the command; non-null means an inventory
        /// window is open.
        /// </summary>
        private static CertificateInventoryDialogViewModel dialogViewModel;

        public CertificateInventoryCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<CertificateInventoryDialogViewModel> inventoryProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters,
                developmentFeatures, filterService, invalidDeviceService)
        {
            this.certificateManagementRemoteService = certificateManagementRemoteService;
            this.inventoryProvider = inventoryProvider;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            // Passing false skips the maintenance warning for this command.
            var validDevices = GetValidDevices(false);
            if (!validDevices.Any())
            {
                return;
            }

            if (certificateManagementRemoteService.IsCertificateInventoryOperationInProgress)
            {
                ViewService.ShowMessageBox(Owner, Resources.CertificateManagement_CertificateInventory_OperationInProgress,
                    Resources.CertificateManagement_CertificateInventoryTitle, MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // Asked before the certificates are fetched, so a cancelled replacement costs no
            // remote call.
            var viewModel = GetViewModel();
            if (viewModel == null)
            {
                return;
            }

            var deviceCertificates = await certificateManagementRemoteService.GetAllCertificatesAsync(Owner, validDevices);
            // A null result ends the command without touching the view model; a freshly provided
            // view model is then simply dropped.
            if (deviceCertificates == null)
            {
                return;
            }

            viewModel.UpdateDevices(validDevices);
            viewModel.UpdateCertificates(deviceCertificates);

            // When an existing window was reused it is already showing, so only its data was
            // updated above.
            if (dialogViewModel == null)
            {
                dialogViewModel = viewModel;
                dialogViewModel.Closed += DialogViewModelOnClosed;
                ViewService.Show<CertificateInventoryDialog>(Owner, dialogViewModel);
            }
        }

        private CertificateInventoryDialogViewModel GetViewModel()
        {
            if (dialogViewModel != null)
            {
                var result = ViewService.ShowMessageBox(Owner, Resources.CertificateManagement_CertificateInventory_DevicesReplaced,
                    Resources.CertificateManagement_CertificateInventory_DevicesReplaced_Caption, MessageBoxButton.OKCancel,
                    MessageBoxImage.Question);
                return result == MessageBoxResult.Cancel ? null : dialogViewModel;
            }
            return inventoryProvider();
        }

        /// <summary>
        /// Unsubscribes before clearing so the closed view model keeps no delegate to this static
        /// handler, and the next Execute creates a new window.
        /// </summary>
        private static void DialogViewModelOnClosed(object sender, EventArgs eventArgs)
        {
            dialogViewModel.Closed -= DialogViewModelOnClosed;
            dialogViewModel = null;
        }
    }
}
