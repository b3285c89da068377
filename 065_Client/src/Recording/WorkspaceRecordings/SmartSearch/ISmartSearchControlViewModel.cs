using Telvonex.UI.Mvvm;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Motion search panel view model; the clip commands move between results.
    /// </summary>
    public interface ISmartSearchControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        ICommand StartSearchCommand { get; }

        ICommand NextClipCommand { get; }

        ICommand PreviousClipCommand { get; }

        /// <summary>
        /// Flag if we're searching or not
        /// </summary>
        bool IsSearching { get;  }

        /// <summary>
        /// Flag if not all cameras were searched. Maximum number of concurrent searches is 4
        /// </summary>
        bool ShowSearchLimitWarning { get; }

        /// <summary>
        /// The text to display as search interval - from/to
        /// </summary>
        string SearchIntervalText { get; }

        /// <summary>
        /// Gets or sets the value for the sensitivity slider.
        /// This indicates motion sensitivity and is only used in the non-smart search for motion.
        /// Value goes from 0-2 where index 0 is highest sensitivity while index 2 is lowest. 
        /// </summary>
        int SensitivitySliderValue { get; set; }

        /// <summary>
        /// Starts a search when none is running and cancels it otherwise.
        /// </summary>
        Task ExecuteToggleSearchAsync();

        /// <summary>
        /// Stops a running search.
        /// </summary>
        void CancelSearch();
    }
}
