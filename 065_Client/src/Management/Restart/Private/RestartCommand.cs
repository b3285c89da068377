using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;

namespace Client.Management.Restart.Private
{
    /// <summary>
    /// Restarts the selected devices through the restart service, connected or not.
    /// </summary>
    internal class RestartCommand : DeviceSelectionCommandBase, IRestartCommand
    {
        private readonly IRestartService restartService;
        private readonly IProgressService progressService;

        public RestartCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IRestartService restartService,
            IProgressService progressService,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.restartService = restartService;
            this.progressService = progressService;
        }

        public override bool CanExecute(object parameter)
        {
            return SelectedDevices.Any();
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        internal Task ExecuteAsync()
        {
            var devices = ToIdDtos(SelectedDevices.Select(device => device.Device)).ToList();

            return progressService.ShowProgressAsync(Owner, TimeSpan.Zero, (model, ct) =>
            {
                model.Title = Resources.Device_Restart_Title;
                model.AddErrorMessage<Exception>(Resources.Device_Restart_Failed);

                return restartService.RestartDevicesAsync(devices);
            });
        }
    }
}
