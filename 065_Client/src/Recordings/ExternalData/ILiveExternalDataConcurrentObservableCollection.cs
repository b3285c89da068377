/*
 * Declares a concurrent observable collection of external data results. It also holds distinct
 * field columns and Min and Max entries, accepts whole lists through AddRange, and subscribes to
 * or unsubscribes from server events.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.UI.UIHelpers;

namespace Client.Recordings.ExternalData
{
    public interface ILiveExternalDataConcurrentObservableCollection : IConcurrentObservableCollection<ExternalDataResultModel>
    {
        IConcurrentObservableCollection<ColumnDescriptor> ExternalDataResultsDistinctFields { get; set; }

        ExternalDataResultModel Min { get; }

        ExternalDataResultModel Max { get; }

        void AddRange(IList<ExternalDataResultModel> externalDataResultModels);

        void SubscribeServerEvents();

        void UnsubscribeServerEvents();
    }
}
