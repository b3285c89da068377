/*
 * Recording and export preferences persisted as XML under a Recording root element, with each
 * value stored through the base class's Get and Set. The constructor seeds defaults: empty volume
 * and mute maps, the documents folder as the export path, and file player and notes included in
 * exports while audio is not. The live timeline filter is a concurrent observable collection
 * excluded from XML. SavedTimelineFilter is its serialized mirror, filled in SaveStarting and
 * drained into the live collection in LoadCompleted. The type carries a single-instance attribute
 * from the dependency-injection library.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using AcsCore.Export;
using AcsCore.Transcoding;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using CA.Core.IO;
using Client.Common.Settings;
using Client.Common.Settings.Xml;

namespace Client.Views.Navigation.Playback.Settings
{
    [SingleInstance]
    [XmlRoot("Recording")]
    public class AcsRecordingUserSettings : UserSettingsBase, IRecordingUserSettings
    {
        /// <summary>
        /// XmlSerializer runs this constructor before applying stored values, so these assignments
        /// act as defaults for elements missing from the file.
        /// </summary>
        public AcsRecordingUserSettings()
        {
            // XmlDictionary is used because XmlSerializer cannot serialize a plain Dictionary.
            Volume = new XmlDictionary<int?, double>();
            IsMuted = new XmlDictionary<int?, bool>();
            ExportVideoPath = PathUtilities.GetMyDocumentsPath();
            TimelineFilter = new ConcurrentObservableCollection<string>();
            // Must not be null, because LoadCompleted and SaveStarting call Clear on it.
            SavedTimelineFilter = new List<string>();
            IncludeFilePlayerInExport = true;
            IncludeNotesInExport = true;
            IncludeAudioInExport = false;
        }
        
        [XmlElement(nameof(PreferredQuality))]
        public PreferredQuality PreferredQuality
        {
            get { return Get<PreferredQuality>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(TranscodingVideoEncodingFormat))]
        public TranscodingVideoEncodingFormat TranscodingVideoEncodingFormat
        {
            get { return Get<TranscodingVideoEncodingFormat>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(ShowAdvancedSettings))]
        public bool ShowAdvancedSettings
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(UsePasswordForDigitalSignature))]
        public bool UsePasswordForDigitalSignature
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(ExportVideoPath))]
        public string ExportVideoPath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(CreatePlaylist))]
        public bool CreatePlaylist
        {
            get { return Get<bool>(); }
            set { Set(value);}
        }

        [XmlElement(nameof(AddDigitalSignature))]
        public bool AddDigitalSignature
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(IncludeFilePlayerInExport))]
        public bool IncludeFilePlayerInExport
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(IncludeNotesInExport))]
        public bool IncludeNotesInExport
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(IncludeAudioInExport))]
        public bool IncludeAudioInExport
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(ExportToZip))]
        public bool ExportToZip
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Written under the element name TimelineFilter, which the runtime collection of that
        /// name, being XmlIgnore, never uses itself.
        /// </summary>
        [XmlElement("TimelineFilter")]
        public List<string> SavedTimelineFilter
        {
            get { return Get<List<string>>(); }
            set { Set(value); }
        }

        [XmlIgnore]
        public IConcurrentObservableCollection<string> TimelineFilter
        {
            get { return Get<IConcurrentObservableCollection<string>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The two maps are written as the elements Volume and Muted.
        /// </summary>
        [XmlElement("Volume")]
        public XmlDictionary<int?, double> Volume
        {
            get { return Get<XmlDictionary<int?, double>>(); }
            set { Set(value); }
        }

        [XmlElement("Muted")]
        public XmlDictionary<int?, bool> IsMuted
        {
            get { return Get<XmlDictionary<int?, bool>>(); }
            set { Set(value); }
        }

        [XmlElement(nameof(MediaContainerFormat))]
        public MediaContainerFormat MediaContainerFormat
        {
            get { return Get<MediaContainerFormat>(); }
            set { Set(value); }
        }

        public override void LoadCompleted()
        {
            base.LoadCompleted();
            // Clearing first makes a reload replace the live filter rather than append to it; the
            // serialized list is then emptied, so the live collection is the only copy until the
            // next save.
            TimelineFilter.Clear();
            TimelineFilter.AddRange(SavedTimelineFilter);
            SavedTimelineFilter.Clear();
        }

        public override void SaveStarting()
        {
            base.SaveStarting();
            // Refills the serialized list from the live filter just before writing, replacing
            // whatever it held.
            SavedTimelineFilter.Clear();
            SavedTimelineFilter.AddRange(TimelineFilter);
        }
    }
}
