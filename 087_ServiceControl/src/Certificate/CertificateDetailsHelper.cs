/*
 * Turns an X509Certificate2 into an ordered list of field/value rows for display. The list starts
 * with nine fixed rows: version, serial number, signature algorithm, issuer, subject, the two
 * validity bounds, public key and thumbprint. One row per extension follows them. Each fixed row's
 * text comes from a public getter that formats one certificate property, and each getter can also
 * be called on its own. Extensions without an OID produce no row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Cryptography.X509Certificates;
using ServiceControl.UI.Certificate;

#nullable enable
namespace ServiceControl.Certificate
{
    public static class CertificateDetailsHelper
    {
        public static ReadOnlyCollection<CertificateDetailsViewModel> GetCertificateDetailsViewModels(X509Certificate2 certificate)
        {
            // The capacity matches the nine fixed rows built below. The extension rows appended
            // afterwards simply grow the list.
            const int baseFields = 9;
            var result = new List<CertificateDetailsViewModel>(baseFields)
            {
                new() { Field = "Version", Value = GetVersion(certificate) },
                new() { Field = "Serial Number", Value = GetSerialNumber(certificate) },
                new() { Field = "Signature Algorithm", Value = GetSignatureAlgorithm(certificate) },
                new() { Field = "Issuer", Value = GetIssuer(certificate) },
                new() { Field = "Subject", Value = GetSubject(certificate) },
                new() { Field = "Valid From", Value = GetValidFrom(certificate) },
                new() { Field = "Valid To", Value = GetValidTo(certificate) },
                new() { Field = "Public Key", Value = GetPublicKey(certificate) },
                new() { Field = "Thumbprint", Value = GetThumbprint(certificate) }
            };

            // Extension rows always come after the fixed rows, in the order the certificate's
            // extension collection yields them.
            result.AddRange(GetExtensionFields(certificate));

            return result.AsReadOnly();
        }

        public static string GetVersion(X509Certificate2 certificate) => certificate.Version.ToString(CultureInfo.InvariantCulture);

        public static string GetSignatureAlgorithm(X509Certificate2 certificate) => certificate.SignatureAlgorithm.FriendlyName!;

        public static string GetSerialNumber(X509Certificate2 certificate) => certificate.SerialNumber;

        /// <summary>
        /// Reversed reverses the order in which the name's components appear. UseNewLines puts each
        /// component on its own line instead of separating them with commas.
        /// </summary>
        public static string GetIssuer(X509Certificate2 certificate) => certificate.IssuerName.Decode(X500DistinguishedNameFlags.Reversed | X500DistinguishedNameFlags.UseNewLines);

        public static string GetSubject(X509Certificate2 certificate) => certificate.SubjectName.Decode(X500DistinguishedNameFlags.Reversed | X500DistinguishedNameFlags.UseNewLines);

        /// <summary>
        /// NotBefore is reported in local time, and the short date and time patterns of the current
        /// culture format it. The resulting text therefore varies by machine and culture settings.
        /// </summary>
        public static string GetValidFrom(X509Certificate2 certificate) => certificate.NotBefore.ToShortDateString() + " " + certificate.NotBefore.ToShortTimeString();

        public static string GetValidTo(X509Certificate2 certificate) => certificate.NotAfter.ToShortDateString() + " " + certificate.NotAfter.ToShortTimeString();

        /// <summary>
        /// Format(false) renders the encoded key bytes on a single line rather than as multi-line
        /// output.
        /// </summary>
        public static string GetPublicKey(X509Certificate2 certificate) => certificate.PublicKey.EncodedKeyValue.Format(false);

        public static string GetThumbprint(X509Certificate2 certificate) => certificate.Thumbprint;

        private static List<CertificateDetailsViewModel> GetExtensionFields(X509Certificate2 certificate)
        {
            var fields = new List<CertificateDetailsViewModel>();
            foreach (var extension in certificate.Extensions)
            {
                // The row's name is taken from the OID, so an extension without one cannot be
                // labelled and is skipped.
                if (extension.Oid == null)
                {
                    continue;
                }

                // FriendlyName is null for OIDs the platform does not recognise. The
                // null-forgiving operator below only silences the compiler, so such a null reaches
                // Field unchanged.
                var name = extension.Oid.FriendlyName;
                var value = extension.Format(false);
                fields.Add(new()
                {
                    Field = name!,
                    Value = value!
                });
            }
            return fields;
        }
    }
}
