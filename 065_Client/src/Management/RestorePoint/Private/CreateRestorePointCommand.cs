/*
 * Command that creates restore points for the selected devices. Execute keeps the connectable,
 * fully supported devices and hands the rest to the invalid device service, which may stop the
 * command. CreateRestorePoint then asks for a description in a dialog. CreateRestorePointAsync
 * runs creation under a progress display that calls the restore point service. The call returns
 * without waiting for creation to finish.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.Common;
using System;
using System.Threading.Tasks;

namespace Client.Management.RestorePoint.Private
{
    [DependencyRegistration]
    internal class CreateRestorePointCommand : DeviceSelectionWithoutErrorsCommandBase, ICreateRestorePointCommand
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IDeviceFilterService filterService;
        private readonly IRestorePointService restorePointService;
        private readonly IProgressService progressService;
        private readonly Func<ICreateRestorePointDialogViewModel> createRestorePointViewModelProvider;

        public CreateRestorePointCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IRestorePointService restorePointService,
            IProgressService progressService,
            Func<ICreateRestorePointDialogViewModel> createRestorePointViewModelProvider,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.invalidDeviceService = invalidDeviceService;
            this.filterService = filterService;
            this.restorePointService = restorePointService;
            this.progressService = progressService;
            this.createRestorePointViewModelProvider = createRestorePointViewModelProvider;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Create restore point");

            // Filters the selection down to connectable VAPIX devices that also pass the
            // IsFullySupported predicate.
            IList<DeviceViewModel> supportedDevices = filterService.GetConnectableVapixDevices(
                this.SelectedDevices,
                this.invalidDeviceService.IsFullySupported);

            // Everything selected that did not pass the filter counts as unsupported and is
            // reported to the user.
            IEnumerable<DeviceViewModel> unsupportedDevices = this.SelectedDevices.Except(supportedDevices);
            // Tells the service whether any supported devices remain. A false result ends the
            // command. For example, with 3 devices selected and 1 unsupported, the one device is
            // shown with true passed in, and nothing is created if the call returns false.
            if (!this.invalidDeviceService.ShowInvalidDevices(this.Owner, unsupportedDevices, supportedDevices.Any()))
            {
                return;
            }

            // With no supported devices, no dialog is shown and nothing is created.
            if (supportedDevices.Any())
            {
                // Each device is identified by its server id plus its device id value. The Select
                // is lazy and is enumerated later, by the service.
                this.CreateRestorePoint(supportedDevices.Select(device => new IdDto(device.Device.ServerId, device.Device.Id.Value)));
            }
        }

        private void CreateRestorePoint(IEnumerable<IdDto> devices)
        {
            ICreateRestorePointDialogViewModel viewModel = this.createRestorePointViewModelProvider();
            // Prefills the default manual description. The user may edit it, and the value is read
            // back from the view model after the dialog closes.
            viewModel.Description = Resources.CreateRestorePoint_ManualRestorePointDescription;
            bool? result = this.ViewService.ShowDialog<CreateRestorePointDialog>(
                this.Owner, 
                viewModel);

            // A dialog result of false or null both skip creation.
            if (result == true)
            {
                // The task is not awaited; it is passed to FailOnFaulted instead, so Execute
                // returns while creation is still running.
                this.CreateRestorePointAsync(devices, viewModel.Description).FailOnFaulted();
            }
        }

        private Task CreateRestorePointAsync(IEnumerable<IdDto> devices, string description)
        {
            return progressService.ShowProgressAsync(
                Owner, 
                (model, ct) =>
                {    
                    model.Title = Resources.CreateRestorePoint_Title;
                    model.Message = Resources.CreateRestorePoint_Message;
                    // Registers the failure message for any exception thrown by the creation call.
                    model.AddErrorMessage<Exception>(Resources.CreateRestorePoint_Failed);
                    // The progress service's cancellation token is passed through to the service
                    // call.
                    return this.restorePointService.CreateRestorePointAsync(devices, description, ct);
                });
        }
    }
}
