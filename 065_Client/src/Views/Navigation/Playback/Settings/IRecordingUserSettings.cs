/*
 * Declares a user's recording and export settings with change notification. These cover preferred
 * quality, transcoding and container formats, export path and include flags, digital signature
 * options, a timeline filter, and per-key volume and mute.
 */
using System.ComponentModel;
using AcsCore.Export;
using AcsCore.Transcoding;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Common.Settings.Xml;

namespace Client.Views.Navigation.Playback.Settings
{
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

        bool IncludeAudioInExport { get; set; }

        IConcurrentObservableCollection<string> TimelineFilter { get; set; }

        /// <summary>
        /// Keyed by nullable int, so an entry may exist for a null key as well as for numbered
        /// ones.
        /// </summary>
        XmlDictionary<int?, double> Volume { get; set; }

        XmlDictionary<int?, bool> IsMuted { get; set; }

        MediaContainerFormat MediaContainerFormat { get; set; }

    }

    /// <summary>
    /// Only two choices; Highest is listed first, so it has the value 0 and is the enum's default.
    /// </summary>
    public enum PreferredQuality
    {
        Highest,
        Lowest
    }
}
