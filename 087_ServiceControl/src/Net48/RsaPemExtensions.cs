#if NETFRAMEWORK
namespace ServiceControl.Certificate
{
    using System;
    using System.Security.Cryptography;
    using System.Text;
    using Org.BouncyCastle.Pkcs;
    using Org.BouncyCastle.Security;

    /// <summary>
    /// net48: RSA.TryExportPkcs8PrivateKeyPem (.NET 7) for CertificateHelper, through BouncyCastle.
    /// </summary>
    internal static class RsaPemExtensions
    {
        private const int LineLength = 64;

        public static bool TryExportPkcs8PrivateKeyPem(this RSA rsa, Span<char> destination, out int charsWritten)
        {
            var keyPair = DotNetUtilities.GetRsaKeyPair(rsa.ExportParameters(true));
            var der = PrivateKeyInfoFactory.CreatePrivateKeyInfo(keyPair.Private).GetEncoded();
            var base64 = Convert.ToBase64String(der);

            var pem = new StringBuilder("-----BEGIN PRIVATE KEY-----\n");
            for (var i = 0; i < base64.Length; i += LineLength)
            {
                pem.Append(base64, i, Math.Min(LineLength, base64.Length - i)).Append('\n');
            }

            pem.Append("-----END PRIVATE KEY-----");

            if (pem.Length > destination.Length)
            {
                charsWritten = 0;
                return false;
            }

            pem.ToString().AsSpan().CopyTo(destination);
            charsWritten = pem.Length;
            return true;
        }
    }
}
#endif
