namespace WindowsClientApi.VideoSourceHandling.Events
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;
    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// The recorded events of cameras, the event types of a server, and the event categories of an event.
    /// </summary>
    [ServiceContract]
    public interface IRecordedEventFacade
    {
        Task<IReadOnlyList<RecordedEventDto>> GetRecordedEventsAsync(IReadOnlyList<IdDto> cameraIds, DateTime start, DateTime end, DateTime requestTime, CancellationToken ct);

        Task<IReadOnlyList<RecordedEventTypeDto>> GetRecordedEventTypesAsync(ServerIdDto serverId, CancellationToken ct);

        Task UpdateEventCategoriesAsync(IdDto eventId, IEnumerable<int> eventCategoryIds, CancellationToken ct);
    }
}
