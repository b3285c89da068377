using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// A server the client talks to: its id, and a facade of it opened for one call scope.
    /// </summary>
    public interface IRemoteServer
    {
        ServerId ServerId { get; }

        /// <summary>
        /// Opens the facade <typeparamref name="T"/> on this server; disposing the helper closes it.
        /// </summary>
        IServiceHelper<T> GetFacade<T>() where T : class;
    }
}
