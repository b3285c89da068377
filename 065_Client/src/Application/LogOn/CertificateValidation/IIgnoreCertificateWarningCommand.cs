namespace Client.Application.LogOn.CertificateValidation
{
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;
    using Client.Application.LogOn.Private.Status;
    using Client.Common.Certificates;
    using Client.Properties;
    using System;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="IgnoreCertificateWarningCommand"/>.
    /// </summary>
    internal interface IIgnoreCertificateWarningCommand : System.Windows.Input.ICommand
    {

    }
}
