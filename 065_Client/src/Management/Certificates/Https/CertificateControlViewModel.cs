/*
 * Shows one X.509 certificate as read-only text, with an advanced section that can be shown or
 * collapsed. The constructor reads the subject, issuer, validity dates, hash and public key
 * strings once. Only AdvancedVisibility goes through the base class Get/Set, which is how a view
 * is told of its change.
 */
namespace Client.Management.Certificates.Https
{
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;

    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    public class CertificateControlViewModel : ViewModelBase, ICertificateControlViewModel
    {
        public CertificateControlViewModel(X509Certificate certificate)
        {
            Parameter.RequiresNotNull(certificate);

            // Starts collapsed; ShowAdvanced is the only member that changes it afterwards.
            this.AdvancedVisibility = Visibility.Collapsed;
            this.Id = certificate.Subject;
            this.Issuer = certificate.Issuer;
            this.ValidFrom = certificate.GetEffectiveDateString();
            this.ValidTo = certificate.GetExpirationDateString();
            // GetCertHashString gives the certificate hash as a hexadecimal string.
            this.FingerPrint = certificate.GetCertHashString();
            this.PublicKey = certificate.GetPublicKeyString();
        }

        public Visibility AdvancedVisibility
        {
            get { return Get<Visibility>(); }
            set { Set(value); }
        }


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
