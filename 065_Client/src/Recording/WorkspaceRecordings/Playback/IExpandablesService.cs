/*
 * Declares expansion flags for bookmarks and smart search, methods to expand either one or
 * collapse, and a change event.
 */
using System;

namespace Client.Recording.WorkspaceRecordings.Playback
{
    public interface IExpandablesService
    {
        event EventHandler<EventArgs> ExpandedItemChanged;
        bool IsBookmarksExpanded { get; }
        bool IsSmartSearchExpanded { get; }

        void ExpandBookmarks();
        void ExpandSmartSearch();
        void Collapse();
    }
}
