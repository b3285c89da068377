namespace CA.Core.Certificates
{
    using System;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;

    /// <summary>
    /// Writes a certificate (public part) as PEM text.
    /// </summary>
    public static class X509Certificate2Extensions
    {
        public static string ToPemCertificate(this X509Certificate2 certificate, string newLine)
        {
            var base64 = Convert.ToBase64String(certificate.Export(X509ContentType.Cert));
            var pem = new StringBuilder("-----BEGIN CERTIFICATE-----").Append(newLine);
            for (var i = 0; i < base64.Length; i += 64)
            {
                pem.Append(base64, i, Math.Min(64, base64.Length - i)).Append(newLine);
            }
            return pem.Append("-----END CERTIFICATE-----").Append(newLine).ToString();
        }
    }
}
