using Telvonex.MediaStreaming;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace AcsCore.MediaStreaming
{
    /// <summary>
    /// Supplies frames to split outputs: init frames first through GetInitFramesAsync, then single
    /// frames chosen by each output's state.
    /// </summary>
    internal interface ISplitterOutputFrameProvider
    {
        /// <summary>
        /// Gets a set of frames relevant for split initialization
        /// </summary>
        Task<IReadOnlyList<MediaFrame>> GetInitFramesAsync(CancellationToken ct);
        /// <summary>
        /// Gets a frame based on the current state
        /// </summary>
        MediaFrame GetFrame(SplitterOutputState state);
        /// <summary>
        /// Gets the filter types
        /// </summary>
        FilterInfo GetFilterInfo();
    }
}
