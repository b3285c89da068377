/*
 * Job lifecycle states with explicit values, where NotFound sits at -1, below Pending at zero.
 */
namespace ExternalApi.HealthMonitoringApi.System.Dto;

public enum JobStatusDto
{
    NotFound = -1,
    Pending = 0,
    Ongoing = 1,
    Finished = 2,
    Error = 3,
    Canceling = 4,
    Canceled = 5,
}
