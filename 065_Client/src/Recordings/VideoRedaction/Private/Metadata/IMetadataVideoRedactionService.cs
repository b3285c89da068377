/*
 * Declares a metadata search for video redaction for one ID and interval. It offers a check for
 * whether metadata exists and a cancellable search that raises partial results and reports
 * progress and searching state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.Metadata;
using WindowsClientApi.Video.Metadata;

namespace Client.Recordings.VideoRedaction.Private.Metadata
{
    public interface IMetadataVideoRedactionService
    {
        event EventHandler IsSearchingChanged;

        event EventHandler<EventArgs<MetadataVideoRedactionPartialResultDto>> ResultAdded;

        double Progress { get; }

        bool IsSearching { get; }

        Task<bool> HasMetadataAsync(IdDto idDto, SearchIntervalDto searchIntervalDto, CancellationToken ct);

        Task SearchAsync(IdDto idDto, SearchIntervalDto searchIntervalDto, CancellationToken ct);
    }
}
