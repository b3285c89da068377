/*
 * Enables only for a DeviceViewModel whose network status is TooManyRequests, and passes that
 * device and status to the inherited ExecuteAsync. The task it returns is not awaited here;
 * CrashOnFaulted is attached to it instead.
 */
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Configuration.Devices.AddEditDevices.Commands;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common.Logging;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class HandleBruteForceProtectionCommand : UpdateCredentialsCommandBase
    {
        public HandleBruteForceProtectionCommand(Telvonex.UI.Mvvm.ViewModelBase owner)
            : base(owner)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // The parameter must be a DeviceViewModel. A null or wrong-typed parameter returns
            // false.
            return parameter is DeviceViewModel && ((DeviceViewModel)parameter).NetworkStatus == NetworkStatus.TooManyRequests;
        }

        public override void Execute(object parameter)
        {
            // The unchecked cast depends on CanExecute having already verified the type; the
            // status passed here has to match the one CanExecute tests.
            ExecuteAsync((DeviceViewModel)parameter, NetworkStatus.TooManyRequests).CrashOnFaulted();
        }
    }
}
