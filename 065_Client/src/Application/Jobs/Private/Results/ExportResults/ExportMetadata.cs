/*
 * Immutable carrier for the summary message, the optional incident report reference id and the
 * telemetry name that JobService passes to the export results dialog model.
 */
namespace Client.Application.Jobs.Private.Results.ExportResults
{
    public class ExportMetadata
    {
        public ExportMetadata(string message, string incidentReportReferenceId, string telemetryName)
        {
            Message = message;
            IncidentReportReferenceId = incidentReportReferenceId;
            TelemetryName = telemetryName;
        }

        public string Message { get; }

        public string IncidentReportReferenceId { get; }

        public string TelemetryName { get; }
    }
}
