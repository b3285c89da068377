using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Video.Recording;

namespace WindowsClientApi.Services.IncidentReport
{
    /// <summary>
    /// Incident reports of a server: where they are written, their categories and description template, and the
    /// export job that writes one.
    /// </summary>
    [ServiceContract]
    public interface IIncidentReportFacade
    {
        Task<IncidentReportSettingsDto> GetSettingsAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Stores the location, format and signature settings (the description template is set on its own).
        /// </summary>
        Task SetLocationAsync(ServerIdDto serverId, IncidentReportSettingsDto settings, CancellationToken ct);

        Task SetDescriptionAsync(ServerIdDto serverId, string descriptionTemplate, CancellationToken ct);

        Task<IReadOnlyList<string>> GetCategoriesAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetCategoriesAsync(ServerIdDto serverId, IReadOnlyList<string> categories, CancellationToken ct);

        /// <summary>
        /// Starts the server job that exports the recordings into an incident report.
        /// </summary>
        Task StartExportIncidentReportJobAsync(IReadOnlyList<ExportRequestDto> exportRequests, string referenceId, string category, string description, CancellationToken ct);
    }
}
