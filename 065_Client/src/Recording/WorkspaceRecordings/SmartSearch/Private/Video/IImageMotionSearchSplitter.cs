/*
 * Splits motion search parameters into a sequence of image motion search jobs, with total progress
 * and cancellation passed in.
 */
using Telvonex.Core.Threading;
using System.Collections.Generic;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public interface IImageMotionSearchSplitter
    {
        IEnumerable<ImageMotionSearchJob> Split(MotionSearchParameters searchParameters, Telvonex.Core.Threading.IProgress<int> totalProgress, CancellationToken ct);
    }
}
