/*
 * Persisted hotkey settings: a dictionary of hotkeys keyed by pattern id, plus flags for loading
 * defaults and upgrading. The dictionary is not serialized directly. SaveStarting flattens it into
 * HotkeyList for the XML serializer, and LoadCompleted rebuilds the dictionary from that list
 * after loading. All other values are stored through the base class Get and Set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.FeatureToggling;
using Client.Common.Settings;

namespace Client.Application.Hotkeys.Settings
{
    [SingleInstance]
    [XmlRoot("Hotkey")]
    [AcsOnly]
    public class HotkeyClientSettings : ClientSettingsBase, IHotkeyClientSettings
    {
        /// <summary>
        /// Creates a new instance of the <see cref="HotkeyClientSettings"/> class.
        /// </summary>
        public HotkeyClientSettings()
        {
            // These defaults hold for a fresh instance. A loaded file that contains any hotkey
            // turns ShouldLoadDefaultHotkeys off in LoadCompleted.
            ShouldLoadDefaultHotkeys = true;
            ShouldUpgradeHotkeys = false;
            Hotkeys = new Dictionary<string, HotkeyDO>();
        }

        [XmlElement("LoadDefaultHotkeys")]
        public bool ShouldLoadDefaultHotkeys
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement("UpgradeHotkeys")]
        public bool ShouldUpgradeHotkeys
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Dictionaries cannot be XML-serialized, so this is skipped and mirrored through
        /// HotkeyList.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, HotkeyDO> Hotkeys
        {
            get { return Get<Dictionary<string, HotkeyDO>>(); }
            set { Set(value); }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "We cannot serialize IList since serialization do not support interfaces.")]
        [System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [XmlArray("Hotkeys")]
        [XmlArrayItem("Hotkey", typeof(HotkeysXml))]
        public List<HotkeysXml> HotkeyList { get; set; }

        public override void LoadCompleted()
        {
            // A missing list gives an empty dictionary, and entries with a null or repeated
            // pattern id are dropped during conversion.
            Hotkeys = XmlDOConverter.ConvertToHotkeysDictionary(HotkeyList);

            // Once any hotkey has loaded, defaults are switched off, so later saves write the
            // dictionary.
            if (Hotkeys.Any())
            {
                ShouldLoadDefaultHotkeys = false;
            }
        }

        public override void SaveStarting()
        {
            // While defaults are on, an empty list is written and the dictionary's contents are
            // not saved. Otherwise every dictionary entry is written.
            HotkeyList = ShouldLoadDefaultHotkeys ? new List<HotkeysXml>() : XmlDOConverter.ConvertToHotkeysList(Hotkeys);
        }
    }
}
