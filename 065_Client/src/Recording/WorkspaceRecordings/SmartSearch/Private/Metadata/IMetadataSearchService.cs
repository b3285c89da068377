/*
 * Runs a metadata-based smart search over a configuration and search interval, passing results to
 * a partial-result sink and integer progress to a callback, with a cancellation token.
 */
using Telvonex.Core.Threading;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata
{
    public interface IMetadataSearchService
    {
        Task SearchAsync(
            SmartSearchConfiguration configuration,
            SearchInterval searchInterval,
            IPartialResult<SmartSearchResult> partialResult,
            Telvonex.Core.Threading.IProgress<int> progress,
            CancellationToken ct);
    }
}
