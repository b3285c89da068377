/*
 * One server entry of a server list file as XmlSerializer sees it. Most values are XML attributes
 * and the two remote-access flags are child elements. IsUsingCurrentUser has no attribute, so it
 * is written as an element named after the property.
 */
using System.Xml.Serialization;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

[Serializable]
[XmlRoot("ExportedServerData")]
public class ExportedServerData
{
    [XmlAttribute("Name")]
    public string Name { get; set; }

    /// <summary>
    /// The strongly typed IDs are hidden from XML and round-tripped as Guid attributes through the
    /// proxy properties, using explicit conversions.
    /// </summary>
    [XmlIgnore]
    public ServerId ServerId { get; set; }

    [XmlAttribute("ServerId")]
    public Guid SerializedServerId
    {
        get => (Guid)ServerId;
        set => ServerId = (ServerId)value;
    }

    [XmlAttribute("Address")]
    public string Address { get; set; }

    [XmlAttribute("Port")]
    public int Port { get; set; }

    [XmlAttribute("IsUsingDefaultPort")]
    public bool IsUsingDefaultPort { get; set; }

    [XmlElement("IsRemoteAccessServer")]
    public bool IsRemoteAccessServer { get; set; }

    [XmlAttribute("Domain")]
    public string Domain { get; set; }

    public bool IsUsingCurrentUser { get; set; }

    [XmlIgnore]
    public InventoryId InventoryId { get; set; }

    [XmlAttribute("InventoryId")]
    public Guid SerializedInventoryId
    {
        get => (Guid)InventoryId;
        set => InventoryId = (InventoryId)value;
    }

    [XmlElement("IsRemoteAccessV2Server")]
    public bool IsRemoteAccessV2Server { get; set; }
}
