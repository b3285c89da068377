namespace CA.Core.OldClientSwitch
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Remoting.Common;
    using WindowsClientApi.Services.ClientInstaller;

    /// <summary>
    /// The older servers' remoting protocol (.NET Remoting over TCP) is not held by this build: a connection is
    /// refused with ClientDownloadException, which the client switch reports as a failed download.
    /// </summary>
    internal class OldClientSwitchClientService : IOldClientSwitchClientService
    {
        public Task<IOldClientSwitchConnection> ConnectToOldRemotingProtocolAsync(RemoteUri serverUri, CancellationToken ct)
        {
            throw new ClientDownloadException("The client switch of servers of older versions is not supported: " + serverUri);
        }
    }
}
