/*
 * Collects what validation and display need about a presented server certificate: the endpoint,
 * the TLS policy errors, a display name, the SHA-256 fingerprint, an identifier derived from that
 * fingerprint, and the names the certificate covers. Everything is computed once in the
 * constructor, so the object is a read-only snapshot. A failed hash leaves Sha256Hash null, and
 * CertificatePinningService then reports the certificate as Invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using CA.Core.Certificates;
using CA.Core.Extensions.System.Net;
using JetBrains.Annotations;
using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Connection;

public class CertificateValidationDetails
{
    public CertificateValidationDetails(X509Certificate certificate, DnsEndPoint dnsEndPoint, [CanBeNull] string serverName, SslPolicyErrors sslPolicyErrors)
    {
        Parameter.RequiresNotNull(dnsEndPoint);
        Parameter.RequiresNotNull(certificate);

        DnsEndPoint = dnsEndPoint;
        SslPolicyErrors = sslPolicyErrors;
        // A null or blank server name falls back to the endpoint's address-and-port text.
        EndPointName = String.IsNullOrWhiteSpace(serverName) ? dnsEndPoint.ToAddressAndPort() : serverName;
        Sha256Hash = CertificateHashHelper.GetCertificateHashOrDefault(certificate, dnsEndPoint);
        ServerCertificateId = ServerCertificateIdConverter.ToServerCertificateId(Sha256Hash);
        SubjectNames = GetSubjectNames(certificate);
    }

    public DnsEndPoint DnsEndPoint { get; }
    public SslPolicyErrors SslPolicyErrors { get; }
    [CanBeNull]
    public string ServerCertificateId { get; }
    [CanBeNull]
    public string Sha256Hash { get; }
    public string EndPointName { get; }
    public IReadOnlyCollection<string> SubjectNames { get; }

    const string SubjectAlternativeNameOid = "2.5.29.17";

    public override string ToString()
    {
        return Txt.I($"[{DnsEndPoint}] SHA256: {Sha256Hash} Server Certificate Id: {ServerCertificateId} SslPolicyErrors: {SslPolicyErrors}");
    }

    static List<string> GetSubjectNames(X509Certificate certificate)
    {
        try
        {
            // Only X509Certificate2 exposes extensions, and the first Subject Alternative Name
            // extension found wins. A plain X509Certificate, or one without that extension, falls
            // through to the Subject string at the end.
            if (certificate is X509Certificate2 cert2)
            {
                foreach (X509Extension extension in cert2.Extensions)
                {
                    if (extension.Oid.Value == SubjectAlternativeNameOid)
                    {
                        return GetIpAndDnsNamesFromSan(new AsnEncodedData(extension.Oid, extension.RawData));
                    }
                }
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to get subject name: '{ex}'");
        }

        return new List<string> { certificate.Subject };
    }

    static List<string> GetIpAndDnsNamesFromSan(AsnEncodedData asnData)
    {
        // Format(false) gives a single line of comma-separated entries. Each entry is trimmed and
        // parsed, and entries the parser rejects with null are dropped, so the list can be empty
        // even when the extension exists.
        return (from section in asnData.Format(false).Split(',') // Splitting gives the values in IP, DNS pairs
                    select section.Trim()
            into item
                    select CertificateSubjectAlternativeNameParser.ParseSanEntryOrDefault(item)
            into parsedItem
                    where parsedItem != null
                    select parsedItem)
            .ToList();
    }
}
