/*
 * Moves pinned certificate hashes between persisted settings and the runtime
 * ICertificatePinningService. LoadFromSettings pushes each stored entry into the service, keyed by
 * DNS endpoint, and logs and skips entries whose address text does not parse.
 * GetSerializablePinnedCertificates builds a new settings object from everything the service
 * holds, ready for saving.
 */
namespace Client.Application.Settings.CertificatePinning.Private;

using System.Net;
using Telvonex.ClientCommunication.Connection;
using Telvonex.Core.Logging;
using Client.Application.Settings.CertificatePinning;

internal class CertificatePinningStartupService : ICertificatePinningStartupService
{
    private readonly IPinnedCertificatesSettingsWrapper pinnedCertificatesSettingsWrapper;
    private readonly ICertificatePinningService certificatePinningService;

    public CertificatePinningStartupService(IPinnedCertificatesSettingsWrapper pinnedCertificatesSettingsWrapper, ICertificatePinningService certificatePinningService)
    {
        this.pinnedCertificatesSettingsWrapper = pinnedCertificatesSettingsWrapper;
        this.certificatePinningService = certificatePinningService;
    }

    public void LoadFromSettings()
    {
        foreach (SerializableCertificatePinData pinnedCertificate in pinnedCertificatesSettingsWrapper.PinnedCertificates.PinnedCertificates)
        {
            if (pinnedCertificate.TryGetDnsEndPoint(out DnsEndPoint dnsEndPoint))
            {
                // Because this replaces existing pins, a later entry for the same endpoint
                // overwrites an earlier one.
                certificatePinningService.AddOrReplace(dnsEndPoint, pinnedCertificate.Hash);
            }
            else
            {
                Log.Warn($"Failed to get {nameof(dnsEndPoint)} from {pinnedCertificate}");
            }
        }
    }

    public SerializablePinnedCertificates GetSerializablePinnedCertificates()
    {
        SerializablePinnedCertificates serializablePinnedCertificates = new SerializablePinnedCertificates();
        foreach (var certificate in certificatePinningService.GetAll())
        {
            // The key is read back through TryGetDnsEndPoint on the next load, so only keys in
            // host:port form with a single colon survive the round trip.
            SerializableCertificatePinData serializableCertificateData = new SerializableCertificatePinData
            {
                AddressAndPort = certificate.Key,
                Hash = certificate.Value
            };

            serializablePinnedCertificates.PinnedCertificates.Add(serializableCertificateData);
        }

        return serializablePinnedCertificates;
    }
}
