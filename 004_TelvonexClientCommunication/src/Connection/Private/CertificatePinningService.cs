/*
 * Keeps an in-memory table of pinned certificate SHA-256 hashes, keyed by each endpoint's
 * address-and-port text, and checks presented certificates against it. Validate builds a
 * CertificateValidationDetails, using a looked-up server name for display, and pairs it with a
 * status. The status is Invalid when no hash could be computed, Valid on an exact match with the
 * pinned hash, and Untrusted otherwise. Every read and write of the table goes through one lock,
 * because the service is a single shared instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Extensions.System.Net;
using CA.Core.Net;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;
using Telvonex.ClientCommunication.Connection.Private.CertificateValidation;

namespace Telvonex.ClientCommunication.Connection.Private;

[SingleInstance]
internal class CertificatePinningService : ICertificatePinningService
{
    readonly IServerNameLookupService serverNameLookupService;
    readonly object syncRoot = new();
    readonly IDictionary<string, string> pinnedCertificateHashes = new Dictionary<string, string>();

    public CertificatePinningService(IServerNameLookupService serverNameLookupService)
    {
        this.serverNameLookupService = serverNameLookupService;
    }

    public CertificateValidationResult Validate(X509Certificate certificate, DnsEndPoint endPoint, SslPolicyErrors sslPolicyErrors)
    {
        Parameter.RequiresNotNull(endPoint);
        Parameter.RequiresNotNull(certificate);

        Log.Debug($"Validating certificate for {endPoint}");

        string serverName = LookupServerNameOrDefault(endPoint);
        CertificateValidationDetails certificateDetails = new(certificate, endPoint, serverName, sslPolicyErrors);

        return new CertificateValidationResult(ValidateAgainstKnownHashes(certificateDetails, endPoint), certificateDetails);
    }

    public IReadOnlyDictionary<string, string> GetAll()
    {
        lock (syncRoot)
        {
            // Returns a copy taken under the lock, so callers can enumerate it while other threads
            // pin new hashes.
            return pinnedCertificateHashes.ToDictionary(k => k.Key, k => k.Value);
        }
    }

    public void AddOrReplace(DnsEndPoint dnsEndPoint, string sha256Hash)
    {
        Parameter.RequiresNotNull(dnsEndPoint);
        Parameter.RequiresNotNullOrWhiteSpace(sha256Hash);

        string key = dnsEndPoint.ToAddressAndPort();

        Log.Debug($"Pinned hash {sha256Hash} for {key}");

        lock (syncRoot)
        {
            // Overwrites any earlier hash under the same key, so pinning an endpoint again
            // replaces its entry rather than adding one.
            pinnedCertificateHashes[key] = sha256Hash;
        }
    }

    public bool TryGet(DnsEndPoint dnsEndPoint, out string sha256)
    {
        Parameter.RequiresNotNull(dnsEndPoint);

        lock (syncRoot)
        {
            return pinnedCertificateHashes.TryGetValue(dnsEndPoint.ToAddressAndPort(), out sha256);
        }
    }

    CertificateValidationStatus ValidateAgainstKnownHashes(CertificateValidationDetails certificateDetails, DnsEndPoint endPoint)
    {
        if (certificateDetails.Sha256Hash is null)
        {
            return CertificateValidationStatus.Invalid;
        }

        lock (syncRoot)
        {
            // The comparison is exact and case-sensitive, so pinned values must use the same
            // uppercase hex form that CertificateHashHelper produces. A missing entry and a
            // different hash both fall through to Untrusted.
            if (pinnedCertificateHashes.TryGetValue(endPoint.ToAddressAndPort(), out var pinnedHash) && pinnedHash == certificateDetails.Sha256Hash)
            {
                Log.Debug("Certificate matches pinned certificate");

                return CertificateValidationStatus.Valid;
            }
            Log.Debug($"No certificate is stored for {certificateDetails}");
                
            return CertificateValidationStatus.Untrusted;
        }
    }

    [CanBeNull]
    string LookupServerNameOrDefault(DnsEndPoint dnsEndPoint)
    {
        // Null when no single distinct name is known, which makes the details fall back to the
        // address-and-port text.
        return serverNameLookupService.TryGetDistinctServerName(dnsEndPoint, out var firstServerName) ? firstServerName : null;
    }
}
