using System.Security;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Dialogs;

namespace Client.Common.RamPasswordEncryption
{
    /// <summary>
    /// Checks entered passwords and reports problems to the user by itself.
    /// </summary>
    public interface IClientRamEncryptionPasswordVerifier
    {
        /// <summary>
        /// Check the encrypted passwords and show message popup at failure.
        /// </summary>
        /// <param name="hostViewModel">Host view model.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <param name="encryptedPasswordConfirm">Encrypted password confirm.</param>
        /// <returns>true if valid, false otherwise.</returns>
        bool ValidPasswordAndShowMessagePopupAtFailure(IViewModelBase hostViewModel, string encryptedPassword, string encryptedPasswordConfirm);

        /// <summary>
        /// Check the encrypted passwords and show message popup at failure.
        /// </summary>
        /// <param name="hostViewModel">Host view model.</param>
        /// <param name="encryptedPassword">Encrypted password.</param>
        /// <param name="encryptedPasswordConfirm">Encrypted password confirm.</param>
        /// <param name="passwordLength">Encrypted password length.</param>
        /// <returns>true if valid, false otherwise.</returns>
        bool ValidPasswordAndShowMessagePopupAtFailure(IViewModelBase hostViewModel, string encryptedPassword, string encryptedPasswordConfirm, int passwordLength);
    }
}
