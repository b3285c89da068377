namespace Client.Application.ApplicationWindow.Private.Acm.AdmExtendDialog
{
    using System.Diagnostics;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="AdmExtendDialogViewModel"/>.
    /// </summary>
    public interface IAdmExtendDialogViewModel : IDialogViewModelBase
    {
        ICommand AdmExtendInstallerCommand { get; set; }

        ICommand AdmProductPageCommand { get; set; }
    }
}
