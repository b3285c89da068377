/*
 * Rendering rules serialized as XML. Each row maps a camera-count range, stored as From and To
 * attributes, to a hardware strategy and a background-thread flag. The parameterless constructor,
 * which XmlSerializer needs, leaves Settings empty. Passing true to the bool constructor instead
 * seeds four default rows.
 */
using System.Collections.Generic;
using LantaRia;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Client.Configuration.Application.Settings.Acs
{
    [XmlRoot("Setting")]
    [Obfuscation(Exclude = true)]
    public class RenderSettingElementXml
    {
        [XmlAttribute(AttributeName="From")]
        public int MinCameras { get; set; }

        [XmlAttribute(AttributeName="To")]
        public int MaxCameras { get; set; }

        [XmlAttribute(AttributeName="Strategy")]
        public RenderHardwareStrategy Strategy { get; set; }

        [XmlAttribute(AttributeName = "UseBackgroundThread")]
        public bool UseBackgroundThread { get; set; }
    }


    [XmlRoot("RenderSettings")]
    [Obfuscation(Exclude = true)]
    public class RenderSettingsXml : AppSettingsBase
    {
        /// <summary>
        /// Starting with an empty list means a deserialized instance holds only the rows read from
        /// the file.
        /// </summary>
        public RenderSettingsXml():this(false)
        {
        }

        public RenderSettingsXml(bool useDefaults)
        {
            this.Settings = new List<RenderSettingElementXml>();

            // The default rows cover counts from 0 upward with no gaps: 0-4, 5-8, 9-14, then 15 to
            // int.MaxValue. For example, 6 cameras falls in the second row, software only. None of
            // the four rows uses the background thread.
            if (useDefaults)
            {
                Settings.Add(new RenderSettingElementXml{ MinCameras = 0, MaxCameras = 4, Strategy = RenderHardwareStrategy.alwaysAccelerated, UseBackgroundThread = false });
                Settings.Add(new RenderSettingElementXml{ MinCameras = 5, MaxCameras = 8, Strategy = RenderHardwareStrategy.alwaysSoftwareOnly, UseBackgroundThread = false });
                Settings.Add(new RenderSettingElementXml{ MinCameras = 9, MaxCameras = 14, Strategy = RenderHardwareStrategy.mixHardwareAndSoftware, UseBackgroundThread = false });
                // Using int.MaxValue as the upper bound leaves the last row open-ended.
                Settings.Add(new RenderSettingElementXml{ MinCameras = 15, MaxCameras = int.MaxValue, Strategy = RenderHardwareStrategy.alwaysHardware, UseBackgroundThread = false });
                }
        }

        [XmlArray("Settings")]
        [XmlArrayItem("Setting", typeof(RenderSettingElementXml))]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList - since xml serialization do not support interfaces.")]
        public List<RenderSettingElementXml> Settings { get; set; }
    }

}
