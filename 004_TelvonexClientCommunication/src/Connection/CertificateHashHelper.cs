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
        System.Security.Cryptography.HashAlgorithmName hashAlgorithmName = System.Security.Cryptography.HashAlgorithmName.SHA256;

        try
        {
            hash = certificate.GetCertHashString(hashAlgorithmName);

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
