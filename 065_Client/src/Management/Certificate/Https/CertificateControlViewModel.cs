/*
 * Wraps one X509 certificate for display, reading its subject, issuer, validity dates, hash and
 * public key once in the constructor into read-only strings. It also holds a visibility value that
 * ShowAdvanced switches between Visible and Collapsed.
 */
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;

namespace Client.Management.Certificate.Https
{
    public class CertificateControlViewModel : ViewModelBase, ICertificateControlViewModel
    {
        public CertificateControlViewModel(X509Certificate certificate)
        {
            Parameter.RequiresNotNull(certificate);
            // Advanced details start hidden until ShowAdvanced(true) is called.
            AdvancedVisibility = Visibility.Collapsed;
            Id = certificate.Subject;
            Issuer = certificate.Issuer;
            ValidFrom = certificate.GetEffectiveDateString();
            ValidTo = certificate.GetExpirationDateString();
            FingerPrint = certificate.GetCertHashString();
            PublicKey = certificate.GetPublicKeyString();
        }

        /// <summary>
        /// Stored through the base class's Get/Set, unlike the string properties, which are fixed
        /// after construction.
        /// </summary>
        public Visibility AdvancedVisibility { get => Get<Visibility>(); set => Set(value); }

        public string Id { get; private set; }
        public string Issuer { get; private set; }
        public string ValidFrom { get; private set; }
        public string ValidTo { get; private set; }
        public string FingerPrint { get; private set; }
        public string PublicKey { get; private set; }

        public void ShowAdvanced(bool showAdvance)
        {
            AdvancedVisibility = showAdvance ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
