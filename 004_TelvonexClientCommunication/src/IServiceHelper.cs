using System;

namespace Telvonex.ClientCommunication
{
    /// <summary>
    /// An opened facade of a server; disposing it closes the channel.
    /// </summary>
    public interface IServiceHelper<out T> : IDisposable
    {
        T Service { get; }
    }
}
