namespace Client.Management.RestorePoint.Private
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.DeviceHandling.RestorePoint.Dtos;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="RestorePointSettingsCommand"/>.
    /// </summary>
    public interface IRestorePointSettingsCommand : System.Windows.Input.ICommand
    {

    }
}
