using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Configuration.Scheduling.Export.Data;
using Client.Recording.Export;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace Client.SmartSearch
{
    /// <summary>
    /// Smart search service shared across views; results and export list may change on other
    /// threads.
    /// </summary>
    public interface ISmartSearchService : INotifyPropertyChanged
    {
        /// <summary>
        /// Concurrent collections, so producers on other threads can add results while the view
        /// reads them.
        /// </summary>
        IConcurrentObservableCollection<SmartSearchResultModel> Results { get; set; }
        IConcurrentObservableCollection<ExportRecordingViewModel> ExportList { get; set; }

        /// <summary>
        /// Result count text for display.
        /// </summary>
        string ResultCountString { get; }

        /// <summary>
        /// Check if there are no search results
        /// </summary>
        bool HasNoResults { get; }

        /// <summary>
        /// Flag if there is a search in progress or not
        /// </summary>
        bool IsSearching { get; }

        /// <summary>
        /// Gets the smart search progress in percentage.
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Removes the given items from the results.
        /// </summary>
        void Remove(IEnumerable<SmartSearchResultModel> toRemove);

        /// <summary>
        /// Clears the search results
        /// </summary>
        void Clear();

        /// <summary>
        /// Cancels the search
        /// </summary>
        void Cancel();

        /// <summary>
        /// Starts the search.
        /// </summary>
        Task SearchAsync(SmartSearchConfiguration configuration);

        /// <summary>
        /// Subscribe and Unsubscribe are called in pairs to attach and detach event handlers; a
        /// missing Unsubscribe leaves this service holding its handlers.
        /// </summary>
        void Subscribe();

        void Unsubscribe();
    }
}
