using System;
using System.Threading;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting
{
    /// <summary>
    /// Calls service contracts (facades) on remote servers.
    /// </summary>
    public interface IRemotingClient
    {
        /// <summary>
        /// Runs <paramref name="call"/> (a call on a facade proxy, e.g. a property read) against the
        /// server at <paramref name="remoteUri"/> and returns its result. Blocks until the reply.
        /// </summary>
        T Call<T>(Func<T> call, RemoteUri remoteUri, CancellationToken ct);

        /// <summary>
        /// Forgets the server at <paramref name="remoteUri"/> and stops the calls still running through this
        /// uri (one connection; calls of other connections to the same server go on).
        /// </summary>
        void Disconnect(RemoteUri remoteUri);

        /// <summary>
        /// A proxy for the service contract <paramref name="contract"/>; each call on it goes to the
        /// server named by its first argument (a uri), by <see cref="Call{T}"/>, or by a resolver.
        /// </summary>
        object CreateProxy(Type contract);

        /// <summary>
        /// Adds a resolver asked for the server of calls that do not name one by uri.
        /// </summary>
        void AddResolver(Plugins.IResolver resolver);
    }
}
