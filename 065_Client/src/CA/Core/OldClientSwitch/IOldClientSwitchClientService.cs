namespace CA.Core.OldClientSwitch
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Remoting.Common;

    /// <summary>
    /// The client switch of servers of older versions (their own remoting protocol): connects to such a server to
    /// fetch its client installer. Part of CA.Core's namespace kept in the client: it takes a remoting address
    /// (Telvonex.Remoting), which CA.Core does not reference.
    /// </summary>
    public interface IOldClientSwitchClientService
    {
        Task<IOldClientSwitchConnection> ConnectToOldRemotingProtocolAsync(RemoteUri serverUri, CancellationToken ct);
    }
}
