namespace Client.Configuration.Application.MyTelvonex
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Client.Application.LogOn;
    using Client.Application.LogOn.Private.WebSignIn;
    using Client.Properties;
    using Client.Common.Telemetering;
    using WindowsClientApi.Common.MyTelvonex;
    using WindowsClientApi.Common.RemoteAccess;

    /// <summary>
    /// What callers use of <see cref="MyTelvonexAccountDialogService"/>.
    /// </summary>
    public interface IMyTelvonexAccountDialogService
    {
        bool OpenWebSignInDialog(IViewModelBase owner);

        Task<MyTelvonexCredentials> OpenServerMyTelvonexAccountDialogAsync(IViewModelBase owner, ServerId serverId);
    }
}
