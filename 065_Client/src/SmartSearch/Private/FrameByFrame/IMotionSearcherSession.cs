/*
 * Runs one frame-by-frame motion search over an event at a chosen stream quality and
 * configuration, raising an event for each result found and for progress as a TimeSpan while the
 * task runs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.SmartSearch.Private.FrameByFrame
{
    internal interface IMotionSearcherSession
    {
        event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;
        event EventHandler<EventArgs<TimeSpan>> ProgressChanged;

        Task SearchAsync(
            EventModel e,
            QualityLevel quality,
            SmartSearchConfiguration configuration,
            CancellationToken ct);
    }
}
