/*
 * Waits for the local server to start and returns its state; the wait can be cancelled.
 */
namespace Client.Application.LogOn.Private
{
	internal interface ILocalServerStartupMonitor
	{
		Task<LocalServerState> WaitForLocalServerToStartAsync(bool isAutoLogOn, CancellationToken ct);
	}
}
