/*
 * Dialog view model whose only added member is the settable license-need text.
 */
using Telvonex.UI.Mvvm;

namespace Client.Common.LicenseHandling
{
    public interface ILicenseSplashViewModel : IDialogViewModelBase
    {
        string LicenseNeedText { get; set; }
    }
}
