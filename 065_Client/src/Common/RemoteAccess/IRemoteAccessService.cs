namespace Client.Common.RemoteAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Connection;
    using Telvonex.ClientCommunication.Connection.Exceptions;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.Core.Threading;
    using Telvonex.RemoteAccess;
    using Telvonex.RemoteAccess.Connection;
    using Telvonex.RemoteAccess.Proxy;
    using Telvonex.RemoteAccess.Signing;
    using Telvonex.Web;
    using Telvonex.Web.DeviceSignalChannel;
    using Telvonex.Web.OAuth;
    using CA.Core.RemoteAccess;
    using CA.Core.RemoteAccess.RemoteStorage;
    using Client.Configuration.Application.MyTelvonex;

    /// <summary>
    /// What callers use of <see cref="RemoteAccessService"/>.
    /// </summary>
    internal interface IRemoteAccessService
    {
        event EventHandler<RemoteAccessUsageEventArgs> RemoteAccessUsageUpdated;

        RemoteAccessUsage GetRemoteAccessUsage();

        Task<IReadOnlyList<RemoteAccessServer>> GetServersAsync(CancellationToken token);

        bool IsRelayPrevented(string address);

        bool IsSupportedVersion();

        Task UpdateRmrUsageDataAsync(CancellationToken ct);

        Task<RemoteAccessPorts> ConnectAsync( string remoteAddress, CancellationToken clientCancellationToken, CancellationToken token);
    }
}
