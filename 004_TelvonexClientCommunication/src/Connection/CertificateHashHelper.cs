/*
 * Computes an uppercase hexadecimal SHA-256 fingerprint of a certificate's raw DER bytes for an
 * endpoint. When hashing yields nothing or throws a cryptographic error, it logs a warning and
 * returns null instead of throwing.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CA.Core.Extensions.System.Net;
using JetBrains.Annotations;

namespace Telvonex.ClientCommunication.Connection;

public static class CertificateHashHelper
{
    [CanBeNull]
    public static string GetCertificateHashOrDefault(X509Certificate certificate, DnsEndPoint endPoint)
    {
        Parameter.RequiresNotNull(certificate);
        Parameter.RequiresNotNull(endPoint);

        string hash;

        try
        {
            // The SHA-256 of the certificate's DER data, as GetCertHashString(SHA256) gives it; computed
            // here because Mono does not support GetCertHashString with a hash algorithm.
            using (var sha256 = System.Security.Cryptography.SHA256.Create())
            {
                // BitConverter renders bytes as dash-separated pairs, so bytes 0xAB, 0x01 become
                // "AB-01" and then "AB01". A full 32-byte digest gives 64 characters.
                hash = BitConverter.ToString(sha256.ComputeHash(certificate.GetRawCertData())).Replace("-", string.Empty);
            }

            if (String.IsNullOrEmpty(hash))
            {
                Log.Warn($"Failed hashing certificate for {endPoint}");
                hash = null;
            }
        }
        catch (System.Security.Cryptography.CryptographicException e)
        {
            Log.Warn($"Failed hashing certificate for {endPoint}: {e}");
            hash = null;
        }

        return hash;
    }
}
