using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Services.Schedules.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.Schedules
{
    /// <summary>
    /// ACS external API operations related to schedule task.
    /// </summary>
    [ServiceContract]
    public interface IScheduleFacade
    {
        /// <summary>
        /// Gets the list of schedules supported by the server.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.7. This function is deprecated. Use <see cref="GetSchedulesAsync"/> instead.
        /// </remarks>
        /// <param name="range">
        /// A range describing the schedules to be included in the result. If you want to page through the results, then
        /// you maintain the state of the range over potentially several calls on this function. So for the first call you
        /// would pass in a range object with From set to 0, and To to some integer, like 10, to fetch the first 10 results.
        /// Then for the next call From would equal 10 and To would be 20 to get the second page with 10 results.
        /// If all results are required in one call, then the hint property on the client can help for providing the total
        /// size of the candidate items to include. If this limitation has been reached, then a tooManyOperationsHint can
        /// be provided by the server.
        /// </param>
        /// <returns>The agenda entries.</returns>
        [HttpGet]
        [HttpPost]
        Task<Dtos.Old.GetScheduleResponseDto> GetSchedulesListAsync(RangeDto range, CancellationToken ct);

        /// <summary>
        /// Gets the list of schedules supported by the server.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.8.
        /// </remarks>
        /// <param name="range">
        /// A range describing the schedules to be included in the result. If you want to page through the results, then
        /// you maintain the state of the range over potentially several calls on this function. So for the first call you
        /// would pass in a range object with From set to 0, and To to some integer, like 10, to fetch the first 10 results.
        /// Then for the next call From would equal 10 and To would be 20 to get the second page with 10 results.
        /// If all results are required in one call, then the hint property on the client can help for providing the total
        /// size of the candidate items to include. If this limitation has been reached, then a tooManyOperationsHint can
        /// be provided by the server.
        /// </param>
        /// <returns>The agenda entries.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetSchedulesResponseDto> GetSchedulesAsync(RangeDto range, CancellationToken ct);

        /// <summary>
        /// Adds a schedule.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="name">The name of the schedule.</param>
        /// <param name="type">
        /// The type of schedule.
        /// If <see cref="ScheduleTypeDto.Override"/> or <see cref="ScheduleTypeDto.Main"/> then either <see cref="ScheduleTypeDto.Always"/> or <see cref="ScheduleTypeDto.Never"/> must be provided.
        /// </param>
        /// <param name="timeSlotType">The type of each time slot.</param>
        /// <param name="timeSlots">The description of the interval where the schedule is applied.</param>
        /// <param name="mainSchedules">Main schedules which the schedule takes control of based on time intervals. Can be string names or plugin identifiers.</param>
        /// <param name="overrides">Override schedules which the schedule takes control of based on time intervals. Can be string names or plugin identifiers.</param>
        /// <returns>The schedule identifier.</returns>
        [HttpPost]
        Task<ScheduleIdDto> AddScheduleAsync(string name, ScheduleTypeDto type, TimeSlotTypeDto timeSlotType, IReadOnlyList<AddTimeSlotDto> timeSlots, IReadOnlyList<string> mainSchedules, IReadOnlyList<string> overrides, CancellationToken ct);

        /// <summary>
        /// Updates a schedule.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="id">The schedule identifier.</param>
        /// <param name="name">The name of the schedule.</param>
        /// <param name="timeSlotType">The type of each time slot.</param>
        /// <param name="timeSlots">The description of the interval where the schedule is applied.</param>
        /// <param name="mainSchedules">Main schedules which the schedule takes control of based on time intervals. Can be string names or plugin identifiers.</param>
        /// <param name="overrides">Override schedules which the schedule takes control of based on time intervals. Can be string names or plugin identifiers.</param>
        [HttpPost]
        Task UpdateScheduleAsync(string id, string name, TimeSlotTypeDto timeSlotType, IReadOnlyList<AddTimeSlotDto> timeSlots, IReadOnlyList<string> mainSchedules, IReadOnlyList<string> overrides, CancellationToken ct);

        /// <summary>
        /// Removes a schedule.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="id">The schedule identifier.</param>
        [HttpPost]
        Task RemoveScheduleAsync(string id, CancellationToken ct);

        /// <summary>
        /// Sets the plugin schedules. When called, all schedules belonging to the component will be deleted first. This means
        /// that all the schedules created by the component relies on getting new identifiers.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin.</param>
        /// <param name="scheduleIds">The plugin's schedule identifiers.</param>
        [HttpPost]
        Task SetUsedSchedulesAsync(string pluginId, IReadOnlyList<string> scheduleIds, CancellationToken ct);
    }
}
