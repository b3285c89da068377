using System;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Provides methods for starting playback and selecting previous/next result during a smart search
    /// </summary>
    public interface ISmartSearchResultService
    {
        /// <summary>
        /// Fired when user clicks on the smart search result
        /// </summary>
        event EventHandler<SmartSearchEventArgs> SmartSearchResultSelected;

        /// <summary>
        /// Fired when previous next result is requested
        /// </summary>
        event EventHandler<EventArgs> NextResultRequested;

        /// <summary>
        /// Fired when previous previous result is requested
        /// </summary>
        event EventHandler<EventArgs> PreviousResultRequested;

        /// <summary>
        /// Flag to indicate if smart search results are visible in the right pane
        /// </summary>
        bool IsSmartSearchResultsAvailable { get; set; }

        /// <summary>
        /// Starts playback of a smart search result
        /// </summary>
        /// <param name="smartSearchResult">Result to seek to</param>
        void StartPlayback(SmartSearchResult smartSearchResult);

        /// <summary>
        /// Select the next result in the list.
        /// This is used to select the next result via key combination/hotkey
        /// </summary>
        void SelectNextResult();

        /// <summary>
        /// Select the previous result in th elist.
        /// This is used to select the previous result via key combination/hotkey
        /// </summary>
        void SelectPreviousResult();
    }
}
