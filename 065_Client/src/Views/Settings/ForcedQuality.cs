/*
 * Holds an XML-stored quality override, pairing a server Guid and an integer frame id with the
 * QualityLevel to apply.
 */
namespace Client.Views.Settings;

using System;
using System.Xml.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

[XmlRoot("ForcedQuality")]
public class ForcedQuality
{
    [XmlElement("SeverId")]
    public Guid ServerId { get; set; }

    [XmlElement("ViewFrameId")]
    public int Id { get; set; }

    [XmlElement("Quality")]
    public QualityLevel QualityLevel { get; set; }
}
