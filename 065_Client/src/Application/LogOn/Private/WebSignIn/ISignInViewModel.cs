namespace Client.Application.LogOn.Private.WebSignIn
{
    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.Telemetry;
    using Telvonex.UI.UIDispatcher;
    using Telvonex.Web;
    using Client.Common.Telemetering;
    using Client.Common.UI.Controls.Web;
    using Client.Properties;

    /// <summary>
    /// What callers use of <see cref="SignInViewModel"/>.
    /// </summary>
    public interface ISignInViewModel : IDialogViewModelBase
    {
        IWebBrowserViewModel WebBrowserViewModel { get; }
    }
}
