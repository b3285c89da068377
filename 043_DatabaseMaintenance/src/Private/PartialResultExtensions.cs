/*
 * Wraps a progress step and its optional output values into a MaintenanceProgress and reports it
 * through the given partial result.
 */
using Telvonex.Core.Threading;

namespace DatabaseMaintenance.Private
{
	internal static class PartialResultExtensions
	{
		public static void Report(this IPartialResult<MaintenanceProgress> progress, MaintenanceProgressStep progressStep, params object[] output)
		{
			progress.Report(new MaintenanceProgress(progressStep, output));
		}
	}
}
