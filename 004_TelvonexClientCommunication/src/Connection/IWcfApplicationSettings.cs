using System;

namespace Telvonex.ClientCommunication.Connection
{
    /// <summary>
    /// The WCF limits a client application sets for its sessions with the servers.
    /// </summary>
    public interface IWcfApplicationSettings
    {
        TimeSpan SessionTimeout { get; }

        int ReaderQuotasMaxArrayLength { get; }

        int ReaderQuotasMaxDepth { get; }

        int SerializerMaxItemsInObjectGraph { get; }
    }
}
