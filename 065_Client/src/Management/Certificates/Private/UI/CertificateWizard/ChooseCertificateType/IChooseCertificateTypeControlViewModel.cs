namespace Client.Management.Certificates.Private.UI.CertificateWizard.ChooseCertificateType
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Threading;
    using Telvonex.UI.Mvvm;
    using Client.Common.UI.Wizard;
    using Client.Management.Certificates.GlobalSettings;
    using Client.Management.Certificates.Install;
    using Client.Management.DeviceManagement.List.DeviceList;
    using Client.Properties;
    using WindowsClientApi.DeviceHandling.Certificates;
    using Client.Common.UI.Dialogs;

    /// <summary>
    /// What callers use of <see cref="ChooseCertificateTypeControlViewModel"/>.
    /// </summary>
    internal interface IChooseCertificateTypeControlViewModel : IWizardPage<WizardState>
    {
        CertificateWizardType CertificateWizardType { get; set; }

        Visibility NoCAWarningVisibility { get; set; }

        Visibility OverwriteCAWarningVisibility { get; set; }

        string NoCAInAdmText { get; set; }

        bool CAInAdmEnabled { get; set; }

        string ExternalCertificateText { get; set; }
    }
}
