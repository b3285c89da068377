/*
 * Recording and export settings class marked AcmOnly and SingleInstance for
 * IRecordingUserSettings. Every member is a plain auto-property, so values live only in this
 * object's memory. They start at their type defaults: false, zero enum values, and null for the
 * path and for the collection-typed TimelineFilter, Volume and IsMuted until they are assigned.
 */
using System.ComponentModel;
using AcsCore.Export;
using AcsCore.Transcoding;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using CA.Core.FeatureToggling;
using Client.Common.Settings.Xml;

namespace Client.Views.Navigation.Playback.Settings
{
    [SingleInstance(typeof(IRecordingUserSettings))]
    [AcmOnly]
    // ReSharper disable once UnusedType.Global
    public class AcmRecordingUserSettings : IRecordingUserSettings
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Like every other property here, a set stores the value without raising PropertyChanged
        /// from this class.
        /// </summary>
        public PreferredQuality PreferredQuality { get; set; }
        public bool UsePasswordForDigitalSignature { get; set; }
        public string ExportVideoPath { get; set; }
        public bool CreatePlaylist { get; set; }
        public bool AddDigitalSignature { get; set; }
        public bool ExportToZip { get; set; }
        public bool IncludeFilePlayerInExport { get; set; }
        public bool IncludeNotesInExport { get; set; }
        public IConcurrentObservableCollection<string> TimelineFilter { get; set; }
        public XmlDictionary<int?, double> Volume { get; set; }
        public XmlDictionary<int?, bool> IsMuted { get; set; }
        public TranscodingVideoEncodingFormat TranscodingVideoEncodingFormat { get; set; }
        public bool ShowAdvancedSettings { get; set; }
        public bool IncludeAudioInExport { get; set; }
        public MediaContainerFormat MediaContainerFormat { get; set; }

    }
}
