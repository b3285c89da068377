/*
 * Turns an X509Certificate into display strings for subject, issuer, validity dates, hash and
 * public key, all read once in the constructor. Only AdvancedVisibility changes afterwards, and
 * ShowAdvanced sets it.
 */
namespace Client.Configuration.Devices.Certificate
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

            // Starts collapsed, so the advanced details stay hidden until ShowAdvanced(true) is
            // called.
            this.AdvancedVisibility = Visibility.Collapsed;

            this.Id = certificate.Subject;
            this.Issuer = certificate.Issuer;
            this.ValidFrom = certificate.GetEffectiveDateString();
            this.ValidTo = certificate.GetExpirationDateString();
            // GetCertHashString gives the certificate hash as a hexadecimal string.
            this.FingerPrint = certificate.GetCertHashString();
            this.PublicKey = certificate.GetPublicKeyString();
        }

        /// <summary>
        /// Unlike the other properties, this one goes through the base class Get/Set because it is
        /// the only value changed after construction.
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
            this.AdvancedVisibility = showAdvance ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
