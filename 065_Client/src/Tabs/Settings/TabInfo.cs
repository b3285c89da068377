/*
 * Holds one tab's saved state as plain properties, each written as its own XML element, so that
 * the tab settings can serialize a list of these and read it back at startup.
 */
using System;
using System.Xml.Serialization;

namespace Client.Tabs.Settings
{
    public class TabInfo
    {
        public TabInfo()
        {
            // The int fields start at -1 rather than 0. When tab settings are saved, ScreenIndex
            // is only overwritten if the tab's group maps to a screen, so otherwise it stays -1.
            ScreenIndex = -1;
            LayoutItemId = -1;
            CameraId = -1;
            // ConfigurationPage starts as an empty string, not null.
            ConfigurationPage = string.Empty;
        }

        [XmlElement("Identifier")]
        public TabIdentifier Identifier { get; set; }

        [XmlElement("IsSelected")]
        public bool IsSelected { get; set; }

        [XmlElement("ServerId")]
        public Guid ServerId { get; set; }

        [XmlElement("LayoutItemId")]
        public int LayoutItemId { get; set; }

        [XmlElement("CameraId")]
        public int CameraId { get; set; }

        [XmlElement("ConfigurationPage")]
        public string ConfigurationPage { get; set; }

        [XmlElement("ScreenIndex")]
        public int ScreenIndex { get; set; }

        [XmlElement("IsReceivingLiveActions")]
        public bool IsReceivingLiveActions { get; set; }

        [XmlElement("IsReceivingRecordingActions")]
        public bool IsReceivingRecordingActions { get; set; }

        [XmlElement("IsReceivingClientCommands")]
        public bool IsReceivingClientCommands { get; set; }

        [XmlElement("WebPageKey")]
        public Guid WebPageKey { get; set; }
    }
}
