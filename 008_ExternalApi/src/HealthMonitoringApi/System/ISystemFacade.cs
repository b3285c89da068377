namespace ExternalApi.HealthMonitoringApi.System;

using global::System;
using global::System.ServiceModel;
using global::System.Threading.Tasks;
using Telvonex.Remoting.Common;

using ExternalApi.HealthMonitoringApi.System.Dto;

/// <summary>
/// Report generation runs as a background job identified by the returned Guid, which the cancel and
/// status operations expect.
/// </summary>
[ServiceContract]
public interface ISystemFacade
{
    /// <summary>
    ///     Retrieve system info.
    /// </summary>
    [HttpGet, HttpPost]
    Task<SystemInfoDto> GetSystemInfoAsync();

    /// <summary>
    ///     Initiate system report.
    /// </summary>
    /// <param name="includeDb">Wether to include the contents of Database tables.</param>
    [HttpPost]
    Task<Guid> GenerateSystemReportAsync(bool includeDb, string outputPath);

    /// <summary>
    ///     Cancel report generation job.
    /// </summary>
    [HttpPost]
    Task<bool> CancelSystemReportAsync(Guid jobId);

    /// <summary>
    ///     Retrieve system report job status.
    /// </summary>
    [HttpGet, HttpPost]
    Task<SystemReportStatusDto> GetSystemReportStatusAsync(Guid jobId);
}
