/*
 * Opens the replace-device wizard for one selected device. CanExecute allows exactly one selected
 * device whose product type is in a fixed list. ExecuteAsync puts that device into a new
 * ReplaceWizardState and asks the injected factory for a wizard view model built on that state. It
 * then shows the wizard as a dialog owned by Owner.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceManagement.Replace;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class ReplaceDeviceCommand : DeviceSelectionCommandBase
    {
        private readonly Func<ReplaceWizardState, IReplaceDeviceWizardViewModel> replaceDeviceViewModelProvider;

        public ReplaceDeviceCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            Func<ReplaceWizardState, IReplaceDeviceWizardViewModel> replaceDeviceViewModelProvider)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.replaceDeviceViewModelProvider = replaceDeviceViewModelProvider;
        }

        public override bool CanExecute(object parameter)
        {
            // Count() walks the selection, and with zero or with two or more devices the command
            // is disabled. The && means First() is reached only when the count is exactly one.
            return SelectedDevices.Count() == 1 &&
                   IsValidProductType(SelectedDevices.First().ProductType);
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync()
                .CrashOnFaulted();
        }

        /// <summary>
        /// Nothing here awaits, and both paths return an already completed task.
        /// </summary>
        private Task ExecuteAsync()
        {
            var oldDevice = SelectedDevices.FirstOrDefault();
            // Covers Execute being called on an empty selection without CanExecute having blocked
            // it: a warning is logged and nothing else happens.
            if (oldDevice == null)
            {
                Log.Warn($"Tried to execute replace device command with no selected devices.");
                return Task.CompletedTask;
            }

            var replaceWizardState = new ReplaceWizardState { OldDevice = oldDevice };
            var replaceDeviceViewModel = replaceDeviceViewModelProvider(replaceWizardState);
            ViewService.ShowDialog<ReplaceDeviceWizardView>(Owner, replaceDeviceViewModel);
            return Task.CompletedTask;
        }

        private static bool IsValidProductType(ProductType productType)
        {
            // Any product type outside these nine disables the command.
            return productType == ProductType.Telvonex ||
                productType == ProductType.DVR ||
                (productType == ProductType.Cameras) ||
                productType == ProductType.Radars ||
                productType == ProductType.VideoEncoders ||
                productType == ProductType.VideoDecoders ||
                productType == ProductType.AccessControl ||
                productType == ProductType.AudioDevices ||
                productType == ProductType.BodyWornCameras;
        }
    }
}
