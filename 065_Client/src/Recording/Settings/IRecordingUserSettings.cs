using System.Collections.Generic;
using System.ComponentModel;

using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

using Client.Common.Settings.Xml;
using Client.Common.UI.Controls.TimeLine;

using JetBrains.Annotations;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;



namespace Client.Recording.Settings
{
    /// <summary>
    /// User settings for the Recordings workspace.
    /// </summary>
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    public interface IRecordingUserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Stream quality used for playback.
        /// </summary>
        PreferredQuality PreferredQuality { get; set; }
        /// <summary>
        /// Largest number of video streams played at once.
        /// </summary>
        int MaxPlaybackVideoStreams { get; set; }
        /// <summary>
        /// Requires a password for digital signatures on export.
        /// </summary>
        bool UsePasswordForDigitalSignature { get; set; }
        string ExportVideoPath { get; set; }
        string ExportImagePath { get; set; }
        bool CreatePlaylist { get; set; }
        bool AddDigitalSignature { get; set; }
        bool IncludeFilePlayerInExport { get; set; }
        bool IncludeNotesInExport { get; set; }

        /// <summary>
        /// Which event types the timeline shows.
        /// </summary>
        IConcurrentObservableCollection<FilterType> TimelineFilter { get; set; }
        bool IsBookmarksExpanded { get; set; }
        bool IsSmartSearchExpanded { get; set; }

        /// <summary>
        /// Side panel widths kept across sessions.
        /// </summary>
        double BookmarksWidth { get; set; }
        double SmartSearchWidth { get; set; }
        /// <summary>
        /// Volume per camera; the key is nullable.
        /// </summary>
        XmlDictionary<int?, double> Volume { get; set; }
        XmlDictionary<int?, bool> IsMuted { get; set; }
        /// <summary>
        /// Smart search settings per camera id.
        /// </summary>
        XmlDictionary<int, SmartSearchParameters> SmartSearchParameters { get; set; }

        // Use List instead of ConcurrentObservableCollection since the list is copied into an ObservableCollection on load and on saving converted back to a list.
        // Using an ObservableCollection would add an unnecessary conversion in both directions on every change.
        // The list is also do not need to be observable since it is not bound to the view, and changes are not needed to be monitored anywhere.
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Serializable")]
        List<int> SelectedRecordingsSearchCameras { get; set; }
    }
}
