/*
 * Internal read-write settings for the expanded state and width of the bookmarks and smart search
 * panels.
 */
namespace Client.Recording.WorkspaceRecordings.Playback.Private.Expandables
{
    internal interface IExpandableSettingsService
    {
        bool IsBookmarksExpanded { get; set; }
        bool IsSmartSearchExpanded { get; set; }
        double BookmarksWidth { get; set; }
        double SmartSearchWidth { get; set; }
    }
}
