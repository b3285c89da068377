using System;
using System.ComponentModel;

namespace Client.Recording.WorkspaceRecordings.Timeline
{
    // This interface emulates the "old" client timeline view model to make the tabs and spotlight work
    public interface ITimelineControlViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when SelectedIndex changes.
        /// </summary>
        event EventHandler<EventArgs> SelectedIndexChanged;

        int SelectedIndex { get; set; }

    }
}
