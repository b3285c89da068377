using System;

namespace Client.Recording.WorkspaceRecordings
{
    /// <summary>
    /// The selection markers of the recordings timeline moved; a marker not set is null.
    /// </summary>
    public class SelectionMarkersChangedEventArgs : EventArgs
    {
        public SelectionMarkersChangedEventArgs(DateTime? markIn, DateTime? markOut)
        {
            MarkIn = markIn;
            MarkOut = markOut;
        }

        public DateTime? MarkIn { get; }

        public DateTime? MarkOut { get; }
    }
}
