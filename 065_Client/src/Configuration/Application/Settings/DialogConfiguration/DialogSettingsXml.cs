/*
 * Describes the XML shape used to persist dialog column layouts: a container holding
 * DialogSettings entries, each naming a dialog and listing its columns with width, visibility and
 * index. The classes carry only data, and XmlSerializer builds them through their public
 * parameterless constructors.
 */
namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Xml.Serialization;

    [Obfuscation(Exclude = true)]
    [XmlRoot("DialogSettingsContainer")]
    public class DialogSettingsContainerXml : AppSettingsBase
    {
        public DialogSettingsContainerXml()
        {
            // Starts with an empty list, so a new container serializes with no entries and can be
            // appended to without a null check.
            this.DialogSettings = new List<DialogSettingsXml>();
        }

        [XmlElement("DialogSettings")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList - since xml serialization do not support interfaces.")]
        public List<DialogSettingsXml> DialogSettings { get; set; }
    }

    [Obfuscation(Exclude = true)]
    [XmlRoot("DialogSettings")]
    public class DialogSettingsXml
    {
        public DialogSettingsXml()
        {
            this.Columns = new List<ColumnSettingsXml>();
        }

        [XmlElement("Name")]
        public string Name { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList - since xml serialization do not support interfaces.")]
        [XmlElement("Columns")]
        public List<ColumnSettingsXml> Columns { get; set; }
    }

    [Obfuscation(Exclude = true)]
    [XmlRoot("ColumnSettings")]
    public class ColumnSettingsXml
    {
        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("Width")]
        public double Width { get; set; }

        /// <summary>
        /// Nullable, so a file that leaves out this element reads back as null rather than false,
        /// and a reader can tell an absent value from a set one.
        /// </summary>
        [XmlElement("IsVisible")]
        public bool? IsVisible { get; set; }

        [XmlElement("Index")]
        public int? Index { get; set; }
    }
}
