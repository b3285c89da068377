/*
 * Declares the smart search timeline module. It runs an asynchronous search from a configuration
 * and reports progress, searching state and whether there are no results. Results can be removed
 * or cleared, the search can be cancelled, and an export list can be set.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Client.Recordings.SmartSearch
{
    public interface ISmartSearchTimelineModule : INotifyPropertyChanged, ITimelineModule
    {
        IConcurrentObservableCollection<ExportRequestModel> ExportList { get; set; }

        string ResultCountString { get; }

        void Remove(IEnumerable<SmartSearchResultModel> toRemove);

        void Clear();

        void Cancel();

        Task SearchAsync(SmartSearchConfiguration configuration);

        bool HasNoResults { get; }
        
        bool IsSearching { get; }
        
        int Progress { get; }
    }
}
