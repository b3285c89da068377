/*
 * Declares one motion search over an event at a chosen quality level. It raises an event for each
 * result found, reports progress as a time span, and can be cancelled.
 */
using Client.Common.UI.Controls.TimeLine;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Recordings.SmartSearch.Private.FrameByFrame
{
    internal interface IMotionSearcherSession
    {
        event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;
        
        event EventHandler<EventArgs<TimeSpan>> ProgressChanged;
        
        Task SearchAsync(EventModel e, QualityLevel quality, SmartSearchConfiguration configuration, CancellationToken ct);
    }
}
