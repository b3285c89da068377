/*
 * Shows the pre-install certificate list and sets up the OK button from the given parameters.
 */
using System.Collections.ObjectModel;
using Client.Properties;
using Telvonex.UI.Mvvm;

// ReSharper disable InconsistentNaming

namespace Client.Management.Certificate.Install
{
    public class PreInstallCSDialogViewModel : DialogViewModelBase
    {
        public PreInstallCSDialogViewModel(PreInstallCSDialogParameters parameters)
        {
            // The list is copied into a new collection, so changes here leave the caller's list
            // untouched.
            Certificates = new ObservableCollection<PreInstallCertificateViewModel>(parameters.Certificates);
            // When the passphrase can be re-entered, the OK button offers that; otherwise it
            // offers to continue.
            OkContent = parameters.CanReenterPassword ? Resources.CertificateManagement_EnterPassphrase : Resources.CertificateManagement_Continue;
            CanContinue = parameters.CanContinue;
        }

        public ObservableCollection<PreInstallCertificateViewModel> Certificates { get; }

        public string OkContent { get; }
        public bool CanContinue { get; }
    }
}
