namespace Client.Common.Certificates.Private.UI.NameMismatch
{
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.CertificateValidation;
    using Client.Properties;
    using System;
    using System.Globalization;

    /// <summary>
    /// What callers use of <see cref="NameMismatchHelper"/>.
    /// </summary>
    internal interface INameMismatchHelper
    {
        string GetWarningText(CertificateValidationDetails certificateValidationDetails);

        void ShowCertificateValidationHelp(IViewModelBase owner, CertificateValidationDetails certificateValidationDetails);
    }
}
