using System.Windows.Input;

namespace Client.Application.StatusBar
{
    /// <summary>
    /// Status-bar item for problems with certificate validation.
    /// </summary>
    public interface ICertificateValidationStatusViewModel
    {
        /// <summary>
        /// Opens the certificates page.
        /// </summary>
        ICommand RedirectToCertificatesPage { get; }
    }
}
