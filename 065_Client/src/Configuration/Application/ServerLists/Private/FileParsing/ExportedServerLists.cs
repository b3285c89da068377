/*
 * Root object of a server list file, holding the format version, the lists and the pinned
 * certificates.
 */
using System.Xml.Serialization;
using Client.Application.Settings.CertificatePinning;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

[Serializable]
[XmlRoot("ExportedServerLists")]
public class ExportedServerLists
{
    public ExportedServerLists()
    {
        Lists = new List<ExportedServerList>();
        PinnedCertificates = new SerializablePinnedCertificates();
    }

    /// <summary>
    /// A file without this attribute deserializes as 0, which ServerListUpgrader treats as the
    /// oldest format.
    /// </summary>
    [XmlAttribute("Version")]
    public int Version { get; set; }

    [XmlElement("Lists")]
    public List<ExportedServerList> Lists { get; set; }

    public SerializablePinnedCertificates PinnedCertificates { get; set; }
}
