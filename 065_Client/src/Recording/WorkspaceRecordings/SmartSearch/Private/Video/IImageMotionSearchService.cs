/*
 * Runs an image-based motion search from motion search parameters, passing results to a
 * partial-result sink and integer progress to a callback, with a cancellation token.
 */
using Telvonex.Core.Threading;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public interface IImageMotionSearchService
    {
        Task SearchAsync(
            MotionSearchParameters searchParameters,
            IPartialResult<SmartSearchResult> partialResult,
            Telvonex.Core.Threading.IProgress<int> progress,
            CancellationToken ct);
    }
}
