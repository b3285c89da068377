namespace Client.Common.Certificates.Private.UI.Generic
{
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.UI.Mvvm;
    using Client.Application.LogOn.CertificateValidation;
    using Client.Properties;
    using System;
    using System.Globalization;

    /// <summary>
    /// What callers use of <see cref="GenericWarningHelper"/>.
    /// </summary>
    internal interface IGenericWarningHelper
    {
        string GetWarningText(CertificateValidationDetails certificateValidationDetails);

        void ShowCertificateValidationHelp(IViewModelBase owner, CertificateValidationDetails certificateValidationDetails);
    }
}
