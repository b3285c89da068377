/*
 * Immutable crash record: time, run duration, optional exit code and error output.
 */
namespace CollectorService.Telemetry.Model
{
	internal record CollectorCrashData(DateTime OccurrenceTime, TimeSpan ExecutionTime, int? ExitCode, string ErrorOut);
}
