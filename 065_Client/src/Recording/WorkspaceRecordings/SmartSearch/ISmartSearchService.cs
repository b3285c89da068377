using Telvonex.Core.Threading;
using Client.Recording.WorkspaceRecordings.SmartSearch.Private;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.SmartSearch
{
    /// <summary>
    /// Motion search in recordings; results arrive per camera through partialResult while the
    /// search runs.
    /// </summary>
    public interface ISmartSearchService
    {
        /// <summary>
        /// Starts a smart search
        /// </summary>
        /// <param name="searchParameters">Parameters for searching</param>
        /// <param name="partialResult">Callback for result from each camera as the search resolves</param>
        /// <param name="progress">Callback for progress [0-100%]</param>
        /// <param name="ct">Cancellation interface to stop search</param>
        Task SearchAsync(
            MotionSearchParameters searchParameters,
            IPartialResult<SmartSearchResult> partialResult,
            Telvonex.Core.Threading.IProgress<int> progress,
            CancellationToken ct);
    }
}
