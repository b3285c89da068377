/*
 * Fetches timeline pages of events for the given cameras between start and end, returned as a
 * sequence of PageDto.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.ServiceModel;
using System.Threading;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Timeline
{
    [ServiceContract]
    public interface ITimelineFacade
    {
        Task<IEnumerable<PageDto>> GetTimelinePageAsync(IReadOnlyList<IdDto> cameras, DateTime start, DateTime end, CancellationToken ct);
    }
}
