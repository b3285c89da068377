/*
 * Batch of log entries stored as the given array.
 */
namespace ExternalApi.TelvonexConnectApi.Services.LogAggregation
{
    public class LogsDto
    {
        public LogsDto(LogEntryDto[] logEntries)
        {
            LogEntries = logEntries;
        }

        public LogEntryDto[] LogEntries { get; }
    }
}
