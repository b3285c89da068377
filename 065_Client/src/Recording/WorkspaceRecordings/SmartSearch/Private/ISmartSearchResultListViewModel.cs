using Telvonex.UI.Mvvm;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    /// <summary>
    /// List of smart search result clips and the state of its messages.
    /// </summary>
    public interface ISmartSearchResultListViewModel : IViewModelBase
    {
        /// <summary>
        /// Move the selection to the next or the previous clip.
        /// </summary>
        ICommand NextClipCommand { get; }

        ICommand PreviousClipCommand { get; }

        ISmartSearchResultViewModel SelectedClip { get; set; }

        /// <summary>
        /// Filled by AddClip and emptied by ClearList.
        /// </summary>
        ObservableCollection<ISmartSearchResultViewModel> SmartSearchResults { get; }

        /// <summary>
        /// Show information about no motion in results
        /// </summary>
        bool IsNoMotionMessageVisible { get; }

        /// <summary>
        /// Show information messages
        /// </summary>
        bool IsInfoMessageVisible { get; }

        /// <summary>
        /// Allow add clip
        /// </summary>
        bool AllowAddClip { get; set; }

        /// <summary>
        /// Adds the given item as a SmartSearchResultViewModel to the list of smart search results.
        /// </summary>
        void AddClip(SmartSearchResult clip, bool isSmartSearchEnabled);

        /// <summary>
        /// Clears the list of smart search results.
        /// </summary>
        void ClearList();

        /// <summary>
        /// Updates view when the search is finished
        /// </summary>
        void SearchFinished();
    }
}
