namespace Client.Application.StatusBar
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Application.RemoteAccess;
    using Client.Common.RemoteAccess;

    /// <summary>
    /// What callers use of <see cref="RemoteAccessUsageStatusViewModel"/>.
    /// </summary>
    public interface IRemoteAccessUsageStatusViewModel : IViewModelBase
    {
        ICommand ShowStatusCommand { get; }

        string StatusText { get; set; }
    }
}
