/*
 * Event that reports the status of the job with the given id, built on EventDto.
 */
using ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.EventHandling.Dtos;

namespace ExternalApi.TelvonexConnectApi.Common.LongRunning.Dtos
{
    public class JobStatusEventDto : EventDto
    {
        public JobStatusEventDto(string jobId, JobStatusDto jobStatus)
        {
            JobId = jobId;
            JobStatus = jobStatus;
        }

        public string JobId { get; }
        public JobStatusDto JobStatus { get; }
    }
}
