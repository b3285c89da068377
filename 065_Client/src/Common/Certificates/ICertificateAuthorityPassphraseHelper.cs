using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Dialogs;
using System.Threading.Tasks;

namespace Client.Common.Certificates
{
    /// <summary>
    /// Gets the passphrase of the certificate authority, and asks the user only when it is needed.
    /// </summary>
    public interface ICertificateAuthorityPassphraseHelper
    {
        /// <summary>
        /// The result says whether a passphrase already existed, was entered or was cancelled, or
        /// that the authority is missing or expired.
        /// </summary>
        Task<TryGetPassphraseResult> TryGetPassphraseIfNeededAsync(ServerId serverId, PasswordDialogViewModel viewModel, IViewModelBase owner);
    }
}
