/*
 * One named server list in a file; each server is written as a repeated Servers element directly
 * under the list, with no wrapper element.
 */
using System.Xml.Serialization;

namespace Client.Configuration.Application.ServerLists.Private.FileParsing;

[Serializable]
[XmlRoot("ExportedServerList")]
public class ExportedServerList
{
    public ExportedServerList()
    {
        Servers = new List<ExportedServerData>();
    }

    [XmlElement("Servers")]
    public List<ExportedServerData> Servers { get; set; }

    [XmlAttribute("Name")]
    public string Name { get; set; }
}
