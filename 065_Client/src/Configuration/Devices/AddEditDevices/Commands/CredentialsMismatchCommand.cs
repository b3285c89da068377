/*
 * Enables only for a DeviceViewModel whose network status is CredentialsMismatch, and hands that
 * device and status to the inherited ExecuteAsync. The task it returns is not awaited;
 * CrashOnFaulted is attached to it instead.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Logging;
using Client.Management.DeviceManagement.List.DeviceList;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class CredentialsMismatchCommand : UpdateCredentialsCommandBase
    {
        public CredentialsMismatchCommand(Telvonex.UI.Mvvm.ViewModelBase owner)
            : base(owner)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // The parameter must be a DeviceViewModel; any other type or null returns false.
            return parameter is DeviceViewModel && ((DeviceViewModel)parameter).NetworkStatus == NetworkStatus.CredentialsMismatch;
        }

        public override void Execute(object parameter)
        {
            // The cast is unchecked here, so this relies on CanExecute having already confirmed
            // the parameter type.
            ExecuteAsync((DeviceViewModel)parameter, NetworkStatus.CredentialsMismatch).CrashOnFaulted();
        }
    }
}
