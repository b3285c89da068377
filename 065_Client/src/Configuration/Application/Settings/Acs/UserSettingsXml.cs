/*
 * Serialized form of the per-server user settings, read and written by XmlSerializer under a
 * UserSettings root. XmlDOConverter copies it to and from UserSettings, along with FilePath and
 * Version from AppSettingsBase.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Configuration.Application.Settings.Acs
{
    [XmlRoot("UserSettings")]
    [Obfuscation(Exclude = true)]
    public class UserSettingsXml : AppSettingsBase
    {
        /// <summary>
        /// Sets up empty volume, mute, smart search and group id collections, so a new object, or a
        /// file that lacks those elements, yields empty values rather than null. SalvoBarParameters
        /// and ExpandablesSettings are left null.
        /// </summary>
        public UserSettingsXml()
        {
            LiveViewVolume = new SerializableDictionary<int?, double>();
            LiveViewIsMuted = new SerializableDictionary<int?, bool>();
            RecordingsVolume = new SerializableDictionary<int?, double>();
            SmartSearchParameters = new SerializableDictionary<int, SmartSearchParameters>();
            ExpandedViewGroupIds = new List<int>();
        }

        [XmlElement("LiveViewVolume")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int?, double> LiveViewVolume { get; set; }

        /// <summary>
        /// Has no XmlElement attribute, so it is stored under an element named after the property.
        /// </summary>
        public SerializableDictionary<int?, bool> LiveViewIsMuted { get; set; }

        [XmlElement("RecordingsVolume")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int?, double> RecordingsVolume { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        [XmlElement("SmartSearchParameters")]
        public SerializableDictionary<int, SmartSearchParameters> SmartSearchParameters { get; set; }

        /// <summary>
        /// Needs the concrete List&lt;int&gt; type; UserSettings exposes an IList&lt;int&gt;, and
        /// the converter copies it into a new list when saving.
        /// </summary>
        [XmlElement("ExpandedViewGroupIds")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList - since xml serialization do not support interfaces.")]
        public List<int> ExpandedViewGroupIds { get; set; }

        /// <summary>
        /// The element name set here differs from the property name; changing it would stop
        /// existing files from loading this value.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        [XmlElement("SalvobarhParameters")]
        public SerializableDictionary<int, bool> SalvoBarParameters { get; set; }

        public ExpandablesSettingsData ExpandablesSettings { get; set; }
    }
}
