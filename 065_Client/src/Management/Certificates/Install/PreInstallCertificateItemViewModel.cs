/*
 * Holds a certificate prepared for installation with its display name, a removable flag and a list
 * indentation level, all fixed at construction.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using CA.Core.Certificates;

namespace Client.Management.Certificates.Install
{
    public class PreInstallCertificateItemViewModel
    {
        /// <summary>
        /// A null or empty pass phrase picks the X509Certificate2 constructor without a password;
        /// this path always uses indentation level zero.
        /// </summary>
        public PreInstallCertificateItemViewModel(Byte[] rawData, String passPhrase, Boolean removable) :
            this(String.IsNullOrEmpty(passPhrase) ?
                new X509Certificate2(rawData) : new X509Certificate2(rawData, passPhrase), removable, 0)
        {
        }

        public PreInstallCertificateItemViewModel(X509Certificate2 certificate, Boolean removable, Int32 indentationLevel)
        {
            Certificate = certificate;
            // Taken once from CertificateStrings.GetSubjectDisplayName and not recomputed later.
            IssuerDisplayName = CertificateStrings.GetSubjectDisplayName(certificate);
            Removable = removable;
            IndentationLevel = indentationLevel;
        }

        public X509Certificate2 Certificate { get; }

        public String IssuerDisplayName { get; }

        public Boolean Removable { get; }

        public Int32 IndentationLevel { get; }
    }
}
