/*
 * Holds one selectable user name with flags that tell whether it is missing on some devices, used
 * by the server, or used by the recorder. ShowWarning is derived from the missing-on-devices flag
 * once, in the constructor; every property has a private setter, so the values do not change after
 * construction.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using System.Windows;

namespace Client.Management.DevicePassword.Internal
{
    public class UserNameViewModel : Notifier
    {
        public UserNameViewModel(string userName, bool isNotPresentedOnAllDevices, bool isUsedByServer, bool isUsedByTelvonexRecorder = false)
        {
            Parameter.RequiresNotNull(userName);

            Name = userName;
            IsUsedByServer = isUsedByServer;
            IsUsedByTelvonexRecorder = isUsedByTelvonexRecorder;
            IsNotPresentedOnAllDevices = isNotPresentedOnAllDevices;
            ShowWarning = isNotPresentedOnAllDevices ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Name
        {
            get => Get<string>();
            private set => Set(value);
        }

        public Visibility ShowWarning
        {
            get => Get<Visibility>();
            private set => Set(value);
        }

        public bool IsNotPresentedOnAllDevices { get; private set; }

        public bool IsUsedByServer { get; private set; }

        public bool IsUsedByTelvonexRecorder { get; private set; }
    }
}
