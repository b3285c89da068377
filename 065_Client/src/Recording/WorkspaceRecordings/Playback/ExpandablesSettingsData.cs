/*
 * XML-serialized layout of the bookmarks and smart-search panels in playback. The constructor sets
 * both widths to 260, so a new object, or XML without those elements, keeps 260, while the
 * expanded flags default to false.
 */
using System;
using System.Xml.Serialization;

namespace Client.Recording.WorkspaceRecordings.Playback
{
  [Serializable, XmlRoot("ExpandablesSettingsData")]
  public class ExpandablesSettingsData
  {
    public ExpandablesSettingsData()
    {
      BookmarksWidth = 260;
      SmartSearchWidth = 260;
    }

    [XmlElement("IsBookmarksExpanded")]
    public bool IsBookmarksExpanded { get; set; }

    [XmlElement("IsSmartSearchExpanded")]
    public bool IsSmartSearchExpanded { get; set; }

    [XmlElement("BookmarksWidth")]
    public double BookmarksWidth { get; set; }

    [XmlElement("SmartSearchWidth")]
    public double SmartSearchWidth { get; set; }
  }
}
