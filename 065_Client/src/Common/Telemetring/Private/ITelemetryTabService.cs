/*
 * Declares one asynchronous operation that sends tab telemetry for a parsed id.
 */
using System.Threading.Tasks;

namespace Client.Common.Telemetring.Private
{
	public interface ITelemetryTabService
	{
		Task SendTabTelemetryAsync(string parsedId);
	}
}
