using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace CA.Core.Certificates
{
    /// <summary>
    /// The parts of a certificate's subject and issuer names that the client shows. A part the name does not hold
    /// gives an empty string.
    /// </summary>
    public static class CertificateStrings
    {
        /// <summary>The subject's common name, or else its e-mail, DNS name or whole name.</summary>
        public static string GetSubjectDisplayName(X509Certificate2 certificate)
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, false);
        }

        /// <summary>The issuer's common name, or else its e-mail, DNS name or whole name.</summary>
        public static string GetIssuerDisplayName(X509Certificate2 certificate)
        {
            return certificate.GetNameInfo(X509NameType.SimpleName, true);
        }

        public static string GetEmailAddress(X509Certificate2 certificate)
        {
            return certificate.GetNameInfo(X509NameType.EmailName, false);
        }

        public static string GetLocality(X509Certificate2 certificate)
        {
            return GetSubjectPart(certificate, "L");
        }

        public static string GetOrganisation(X509Certificate2 certificate)
        {
            return GetSubjectPart(certificate, "O");
        }

        public static string GetOrganisationalUnit(X509Certificate2 certificate)
        {
            return GetSubjectPart(certificate, "OU");
        }

        private static string GetSubjectPart(X509Certificate2 certificate, string key)
        {
            var parts = certificate.SubjectName.Decode(X500DistinguishedNameFlags.UseNewLines | X500DistinguishedNameFlags.DoNotUseQuotes)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var prefix = key + "=";
            return parts.Select(part => part.Trim())
                .Where(part => part.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(part => part.Substring(prefix.Length))
                .FirstOrDefault() ?? string.Empty;
        }
    }
}
