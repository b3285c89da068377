/*
 * Holds the recording and export user settings serialized to XML under a Recording root, with each
 * property stored through the base class's Get and Set under its own name. The constructor creates
 * the collection properties before calling ResetToDefault, which clears them and assigns the
 * defaults. Timeline filters live in TimelineFilter, which is excluded from XML. SaveStarting
 * copies them into SavedTimelineFilter for writing, and LoadCompleted moves them back and empties
 * the copy. LoadDefault reapplies the same defaults as construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Settings;
using Client.Common.Settings.Xml;
using CA.Core.FileSystem;
using CA.Core.IO;
using AcsCore.Export;
using AcsCore.Transcoding;
using AcsCore.Export;
using AcsCore.Transcoding;

namespace Client.Views.Tab.Playback.Settings
{
    [SingleInstance]
    [XmlRoot("Recording")]
    public class AcsRecordingUserSettings : UserSettingsBase, IRecordingUserSettings, INotifyPropertyChanged
    {
        public AcsRecordingUserSettings()
        {
            // The collections are assigned before ResetToDefault, which calls Clear on Volume,
            // IsMuted, TimelineFilter and SavedTimelineFilter.
            Volume = new XmlDictionary<int?, double>();
            IsMuted = new XmlDictionary<int?, bool>();
            TimelineFilter = new ConcurrentObservableCollection<string>();
            SavedTimelineFilter = new List<string>();
            ResetToDefault();
        }

        /// <inheritdoc />
        public override int Version
        {
            // Matches the To value of Version2To3, the last of the upgrade steps declared for
            // IRecordingUserSettings.
            get { return 3; }
        }

        /// <summary>
        /// The second argument of each TelemetrySettingsProperty repeats the default assigned in
        /// ResetToDefault, for example Highest here and PDF for MediaContainerFormat.
        /// </summary>
        [XmlElement("PreferredQuality")]
        [TelemetrySettingsProperty("PreferredQuality", PreferredQuality.Highest)]
        public PreferredQuality PreferredQuality
        {
            get { return Get<PreferredQuality>(nameof(PreferredQuality)); }
            set { Set(value, nameof(PreferredQuality)); }
        }

        [XmlElement("TranscodingVideoEncodingFormat")]
        [TelemetrySettingsProperty("TranscodingVideoEncodingFormat", TranscodingVideoEncodingFormat.MP4)]
        public TranscodingVideoEncodingFormat TranscodingVideoEncodingFormat
        {
            get { return Get<TranscodingVideoEncodingFormat>(nameof(TranscodingVideoEncodingFormat)); }
            set { Set(value, nameof(TranscodingVideoEncodingFormat)); }
        }

        [XmlElement("ShowAdvancedSettings")]
        [TelemetrySettingsProperty("ShowAdvancedSettings", false)]
        public bool ShowAdvancedSettings
        {
            get { return Get<bool>(nameof(ShowAdvancedSettings)); }
            set { Set(value, nameof(ShowAdvancedSettings)); }
        }

        [XmlElement("UsePasswordForDigitalSignature")]
        [TelemetrySettingsProperty("UsePasswordForDigitalSignature", false)]
        public bool UsePasswordForDigitalSignature
        {
            get { return Get<bool>(nameof(UsePasswordForDigitalSignature)); }
            set { Set(value, nameof(UsePasswordForDigitalSignature)); }
        }

        /// <summary>
        /// This property has no telemetry attribute; its default comes from
        /// PathUtilities.GetMyDocumentsPath in ResetToDefault.
        /// </summary>
        [XmlElement("ExportVideoPath")]
        public string ExportVideoPath
        {
            get { return Get<string>(nameof(ExportVideoPath)); }
            set { Set(value, nameof(ExportVideoPath)); }
        }

        [XmlElement("CreatePlaylist")]
        [TelemetrySettingsProperty("CreatePlaylist", false)]
        public bool CreatePlaylist
        {
            get { return Get<bool>(nameof(CreatePlaylist)); }
            set { Set(value, nameof(CreatePlaylist)); }
        }

        [XmlElement("AddDigitalSignature")]
        [TelemetrySettingsProperty("AddDigitalSignature", false)]
        public bool AddDigitalSignature
        {
            get { return Get<bool>(nameof(AddDigitalSignature)); }
            set { Set(value, nameof(AddDigitalSignature)); }
        }

        [XmlElement("IncludeFilePlayerInExport")]
        [TelemetrySettingsProperty("IncludeFilePlayerInExport", true)]
        public bool IncludeFilePlayerInExport
        {
            get { return Get<bool>(nameof(IncludeFilePlayerInExport)); }
            set { Set(value, nameof(IncludeFilePlayerInExport)); }
        }

        [XmlElement("IncludeNotesInExport")]
        [TelemetrySettingsProperty("IncludeNotesInExport", true)]
        public bool IncludeNotesInExport
        {
            get { return Get<bool>(nameof(IncludeNotesInExport)); }
            set { Set(value, nameof(IncludeNotesInExport)); }
        }

        [XmlElement("IncludeJsonMetadataInExport")]
        [TelemetrySettingsProperty("IncludeNotesInExport", false)]
        public bool IncludeJsonMetadataInExport
        {
            get { return Get<bool>(nameof(IncludeJsonMetadataInExport)); }
            set { Set(value, nameof(IncludeJsonMetadataInExport)); }
        }

        [XmlElement("ExportToZip")]
        [TelemetrySettingsProperty("ExportToZip", false)]
        public bool ExportToZip
        {
            get { return Get<bool>(nameof(ExportToZip)); }
            set { Set(value, nameof(ExportToZip)); }
        }

        /// <summary>
        /// A copy of the timeline filters used when serializing. Its keys (event type names among them) are stored apart
        /// from the default start's TimelineFilter of the same element, which holds FilterType values only.
        /// </summary>
        [XmlElement("TimelineFilterKeys")]
        public List<string> SavedTimelineFilter
        {
            // Written as TimelineFilterKeys. Between a load and the next save it stays empty,
            // because LoadCompleted and ResetToDefault both clear it.
            get { return Get<List<string>>(nameof(SavedTimelineFilter)); }
            set { Set(value, nameof(SavedTimelineFilter)); }
        }

        /// <summary>
        /// Contains the filters applied at any given time
        /// </summary>
        [XmlIgnore]
        public IConcurrentObservableCollection<string> TimelineFilter
        {
            // Because this property is excluded from XML, its contents survive a save only by way
            // of SavedTimelineFilter.
            get { return Get<IConcurrentObservableCollection<string>>(nameof(TimelineFilter)); }
            set { Set(value, nameof(TimelineFilter)); }
        }

        [XmlElement("Volume")]
        public XmlDictionary<int?, double> Volume
        {
            // Volume and IsMuted are written as the Volume and Muted elements and both start empty
            // after ResetToDefault.
            get { return Get<XmlDictionary<int?, double>>(nameof(Volume)); }
            set { Set(value, nameof(Volume)); }
        }

        [XmlElement("Muted")]
        public XmlDictionary<int?, bool> IsMuted
        {
            get { return Get<XmlDictionary<int?, bool>>(nameof(IsMuted)); }
            set { Set(value, nameof(IsMuted)); }
        }

        [XmlElement("MediaContainerFormat")]
        [TelemetrySettingsProperty("MediaContainerFormat", MediaContainerFormat.PDF)]
        public MediaContainerFormat MediaContainerFormat
        {
            get { return Get<MediaContainerFormat>(nameof(MediaContainerFormat)); }
            set { Set(value, nameof(MediaContainerFormat)); }
        }

        [XmlElement("InstantReplayDurationInSeconds")]
        [TelemetrySettingsProperty("InstantReplayDurationInSeconds", 5)]
        public int InstantReplayDurationInSeconds
        {
            get { return Get<int>(nameof(InstantReplayDurationInSeconds)); }
            set { Set(value, nameof(InstantReplayDurationInSeconds)); }
        }

        [XmlElement("ExportPreviewWidth")]
        public double ExportPreviewWidth
        {
            // ExportPreviewWidth is the only serialized property that ResetToDefault does not set,
            // and it has no telemetry attribute.
            get { return Get<double>(nameof(ExportPreviewWidth)); }
            set { Set(value, nameof(ExportPreviewWidth)); }
        }

        /// <inheritdoc />
        public override void LoadCompleted()
        {
            base.LoadCompleted();
            // Runs after deserialization: the filters read from TimelineFilterKeys replace the
            // live TimelineFilter contents, and then the copy is emptied so that only
            // TimelineFilter holds them.
            TimelineFilter.Clear();
            TimelineFilter.AddRange(SavedTimelineFilter);
            SavedTimelineFilter.Clear();
        }

        /// <inheritdoc />
        public override void LoadDefault()
        {
            base.LoadDefault();
            // Base defaults are applied first, then this class's defaults overwrite its own
            // properties.
            ResetToDefault();
        }

        /// <inheritdoc />
        public override void SaveStarting()
        {
            base.SaveStarting();
            // Refreshes the serialized copy from the live filters just before writing; clearing
            // first keeps the copy from holding entries twice.
            SavedTimelineFilter.Clear();
            SavedTimelineFilter.AddRange(TimelineFilter);
        }

        private void ResetToDefault()
        {
            // Sets the starting state for a new or reset settings object, for example
            // InstantReplayDurationInSeconds 5 and MediaContainerFormat PDF, with both filter
            // collections emptied.
            Volume.Clear();
            IsMuted.Clear();
            ExportVideoPath = PathUtilities.GetMyDocumentsPath();
            TimelineFilter.Clear();
            SavedTimelineFilter.Clear();
            IncludeFilePlayerInExport = true;
            IncludeNotesInExport = true;
            IncludeJsonMetadataInExport = false;
            PreferredQuality = PreferredQuality.Highest;
            TranscodingVideoEncodingFormat = TranscodingVideoEncodingFormat.MP4;
            ShowAdvancedSettings = false;
            UsePasswordForDigitalSignature = false;
            CreatePlaylist = false;
            AddDigitalSignature = false;
            ExportToZip = false;
            MediaContainerFormat = MediaContainerFormat.PDF;
            InstantReplayDurationInSeconds = 5;
        }
    }
}
