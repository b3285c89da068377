/*
 * Downloads the MSI client from a server address; useOldClientSwitch selects the older switching
 * mode, and the call can be cancelled.
 */
using Telvonex.Remoting.Client;
using Telvonex.Remoting.Common;

namespace Client.Application.LogOn.Private.ClientSwitch;

public interface IClientDownloader
{
    Task<DownloadClientResult> DownloadMsiClientAsync(RemoteUri serverUri, bool useOldClientSwitch, CancellationToken ct);
}
