/*
 * XML-serializable settings shapes for pinned certificates: a list of address-and-port text paired
 * with a hash.
 */
namespace Client.Application.Settings.CertificatePinning;

using System.Net;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("CertificatePinData")]
public class SerializableCertificatePinData
{
    public string AddressAndPort { get; set;  }

    public string Hash { get; set; }

    /// <summary>
    /// Succeeds only when the text has exactly one colon and an integer after it. For example,
    /// "srv:443" gives host srv and port 443, while "srv" or "::1:443" fail and yield null.
    /// </summary>
    public bool TryGetDnsEndPoint(out DnsEndPoint dnsEndPoint)
    {
        string[] addressAndPort = AddressAndPort.Split(':');
        if (addressAndPort.Length == 2 && int.TryParse(addressAndPort[1], out int port))
        {
            dnsEndPoint = new DnsEndPoint(addressAndPort[0], port);
            return true;
        }

        dnsEndPoint = null;
        return false;
    }
}

[Serializable]
[XmlRoot("PinnedCertificates")]
public class SerializablePinnedCertificates
{
    public SerializablePinnedCertificates()
    {
        // Creating the list here lets callers add entries to a new instance straight away.
        PinnedCertificates = new List<SerializableCertificatePinData>();
    }

    public List<SerializableCertificatePinData> PinnedCertificates { get; set; }
}
