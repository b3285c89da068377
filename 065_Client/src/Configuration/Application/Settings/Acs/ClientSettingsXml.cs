/*
 * Client settings serialized as XML: a hotkey list and two flags that choose between loading
 * default hotkeys and upgrading existing ones. A new instance asks for the defaults, and Upgrade
 * reverses both flags.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Xml.Serialization;

namespace Client.Configuration.Application.Settings.Acs
{
    [Obfuscation(Exclude = true)]
    [XmlRoot("ClientSettings")]
    public class ClientSettingsXml : AppSettingsBase
    {
        /// <summary>
        /// XmlSerializer also runs this constructor when it deserializes, so these values apply to
        /// any element missing from the file.
        /// </summary>
        public ClientSettingsXml()
        {
            ShouldLoadDefaultHotkeys = true;
            ShouldUpgradeHotkeys = false;
            Hotkeys = new List<HotkeysXml>();
        }

        [XmlElement("LoadDefaultHotkeys")]
        public bool ShouldLoadDefaultHotkeys { get; set; }

        [XmlElement("UpgradeHotkeys")]
        public bool ShouldUpgradeHotkeys { get; set; }

        [XmlArray("Hotkeys")]
        [XmlArrayItem("Hotkey", typeof(HotkeysXml))]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList - since xml serialization do not support interfaces.")]
        public List<HotkeysXml> Hotkeys { get; set; }

        /// <summary>
        /// The two flags are always set as a pair: after this, hotkeys are marked for upgrade and
        /// defaults are not loaded.
        /// </summary>
        public override void Upgrade()
        {
            ShouldUpgradeHotkeys = true;
            ShouldLoadDefaultHotkeys = false;
        }
    }
}
