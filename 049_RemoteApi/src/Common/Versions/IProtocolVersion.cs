using System;

namespace WindowsClientApi.Common.Versions
{
    /// <summary>
    /// The protocol version this program speaks with the server.
    /// </summary>
    public interface IProtocolVersion
    {
        Version Version { get; }
    }
}
