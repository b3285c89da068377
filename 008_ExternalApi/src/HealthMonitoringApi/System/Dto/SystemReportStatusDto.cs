/*
 * Pairs a job status with a progress value stored as a double, with no range check on the
 * progress.
 */
namespace ExternalApi.HealthMonitoringApi.System.Dto
{
    public class SystemReportStatusDto
    {
        public SystemReportStatusDto(JobStatusDto jobStatus, double progress)
        {
            JobStatus = jobStatus;
            Progress = progress;
        }
        public JobStatusDto JobStatus { get; }
        public double Progress { get; }
    }
}
