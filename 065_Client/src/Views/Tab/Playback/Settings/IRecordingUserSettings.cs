/*
 * Declares persisted user settings for recording playback and export, with change notification. It
 * covers quality, transcoding and container formats, export options, timeline filters, per-camera
 * volume and mute, instant replay duration and export preview width.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Settings.Xml;
using AcsCore.Export;
using AcsCore.Transcoding;
using AcsCore.Export;
using AcsCore.Transcoding;

namespace Client.Views.Tab.Playback.Settings;

public interface IRecordingUserSettings : INotifyPropertyChanged
{
    PreferredQuality PreferredQuality { get; set; }

    TranscodingVideoEncodingFormat TranscodingVideoEncodingFormat { get; set; }

    bool ShowAdvancedSettings { get; set; }

    bool UsePasswordForDigitalSignature { get; set; }

    string ExportVideoPath { get; set; }

    bool CreatePlaylist { get; set; }

    bool AddDigitalSignature { get; set; }

    bool ExportToZip { get; set; }

    bool IncludeFilePlayerInExport { get; set; }

    bool IncludeNotesInExport { get; set; }

    bool IncludeJsonMetadataInExport { get; set; }

    IConcurrentObservableCollection<string> TimelineFilter { get; set; }

    /// <summary>
    /// Volume and IsMuted are keyed by a nullable int, so a null key is a valid entry next to the
    /// per-id entries.
    /// </summary>
    XmlDictionary<int?, double> Volume { get; set; }

    XmlDictionary<int?, bool> IsMuted { get; set; }

    MediaContainerFormat MediaContainerFormat { get; set; }

    int InstantReplayDurationInSeconds { get; set; }

    double ExportPreviewWidth { get; set; }
}
