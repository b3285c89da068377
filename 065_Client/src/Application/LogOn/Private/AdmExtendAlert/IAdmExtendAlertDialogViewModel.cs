namespace Client.Application.LogOn.Private.AdmExtendAlert
{
    using Telvonex.UI.Mvvm;
    using System.Diagnostics;
    using System.Windows.Input;
    using Telvonex.Core.Logging;

    /// <summary>
    /// What callers use of <see cref="AdmExtendAlertDialogViewModel"/>.
    /// </summary>
    internal interface IAdmExtendAlertDialogViewModel : IDialogViewModelBase
    {
        ICommand AdmExtendInstallerCommand { get; set; }

        ICommand AdmProductPageCommand { get; }

        bool DoNotShowAgain { get; set; }
    }
}
