/*
 * Opens a modeless certificate inventory dialog for the selected devices that support
 * certificates, or refills the one already open. The open dialog's view model is kept in a static
 * field shared by every instance of the command. That field is set when the dialog is shown and
 * cleared by the Closed handler, so at most one inventory dialog is tracked at a time. Each run
 * filters the devices, picks a view model and fetches certificates from the remote service. Only
 * after that does it push devices and certificates into the view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Management.Certificates.Inventory;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using CA.Core.FeatureToggling;
using CA.Core.Logging;
using Client.Application.Settings;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;

namespace Client.Management.Certificates.Commands
{
    internal class CertificateInventoryCommand : CertificateCommandBase
    {
        private readonly Func<CertificateInventoryDialogViewModel> inventoryProvider;
        /// <summary>
        /// Non-null exactly while a dialog shown by this command is open. Because it is static, a
        /// second instance of the command also finds the open dialog.
        /// </summary>
        private static CertificateInventoryDialogViewModel dialogViewModel;

        public CertificateInventoryCommand(IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDevelopmentFeatures developmentFeatures,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            ICertificateManagementRemoteService certificateManagementRemoteService,
            Func<CertificateInventoryDialogViewModel> inventoryProvider)
            : base(
                viewService,
                generalUserSettings,
                deviceSelectionParameters,
                developmentFeatures,
                filterService,
                invalidDeviceService,
                certificateManagementRemoteService)
        {
            this.inventoryProvider = inventoryProvider;
        }

        public override void Execute(object parameter) => ExecuteAsync().FailOnFaulted();

        private async Task ExecuteAsync()
        {
            var validDevices = GetValidDevicesWithCertificateSupport(false);
            if (!validDevices.Any()) { return; }

            // Null here means the user declined to replace the devices in the dialog that is
            // already open.
            CertificateInventoryDialogViewModel viewModel = GetViewModel();
            if (viewModel == null) { return; }

            IReadOnlyList <DeviceCertificateViewModel> certificates = await CertificateManagementRemoteService.TryGetAllCertificatesAsync(Owner, validDevices);
            // A null result ends the run before the view model is touched, so an open dialog keeps
            // its previous devices and certificates.
            if (certificates == null) { return; }

            viewModel.UpdateDevices(validDevices);
            viewModel.UpdateCertificates(certificates);

            // When the open dialog is reused, the two updates above already refresh it, so it is
            // not shown a second time.
            if (dialogViewModel == null)
            {
                dialogViewModel = viewModel;
                dialogViewModel.Closed += DialogViewModelOnClosed;
                ViewService.Show<CertificateInventoryDialog>(Owner, dialogViewModel);
            }
        }

        private CertificateInventoryDialogViewModel GetViewModel()
        {
            if (dialogViewModel != null)//Dialog already showing
            {
                MessageBoxResult result = ViewService.ShowMessageBoxWithTelemetry(
                    Owner,
                    Resources.CertificateManagement_CertificateInventory_DevicesReplaced,
                    Resources.CertificateManagement_CertificateInventory_DevicesReplaced_Caption,
                    MessageBoxButton.OKCancel,
                    MessageBoxImage.Question,
                    UserInteractionTelemetryResources.DevicesReplaced);
                if (result == MessageBoxResult.Cancel) { return null; }
                return dialogViewModel;
            }
            // With no dialog open, a fresh view model comes from the injected factory.
            return inventoryProvider();
        }

        private static void DialogViewModelOnClosed(object sender, EventArgs eventArgs)
        {
            // Unsubscribing before clearing the field lets the next run attach its handler to a
            // new view model without the old one still holding it.
            dialogViewModel.Closed -= DialogViewModelOnClosed;
            dialogViewModel = null;
        }
    }
}
