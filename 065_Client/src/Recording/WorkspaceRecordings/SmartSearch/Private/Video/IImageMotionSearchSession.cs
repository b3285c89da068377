using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    /// <summary>
    /// One image motion search; Abort ends it early, apart from the token.
    /// </summary>
    public interface IImageMotionSearchSession
    {
        /// <summary>
        /// Aborts the current operation as soon as possible.
        /// </summary>
        void Abort();

        /// <summary>
        /// Searches for motions using the provided <paramref name="searchJob"/>.
        /// </summary>
        /// <param name="searchJob">The search job.</param>
        /// <paramref name="configuration">The smart search configuration</paramref>
        /// <returns>Returns the resulting time stamps where recordings of high motion occur.</returns>
        Task<IList<DateTime>> SearchAsync(
            ImageMotionSearchJob searchJob,
            SmartSearchConfiguration configuration,
            CancellationToken ct);
    }
}
