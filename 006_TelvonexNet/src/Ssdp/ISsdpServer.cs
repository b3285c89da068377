/*
 * Disposable SSDP server controlled by StartServer and StopServer. Two update calls replace its
 * XML device description and its mapping from local addresses to external endpoints.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Xml.Linq;
using JetBrains.Annotations;

namespace Telvonex.Net.Ssdp
{
    public interface ISsdpServer : IDisposable
    {
        [PublicAPI]
        void StartServer();

        [PublicAPI]
        void StopServer();

        [PublicAPI]
        void UpdateXmlDevice(
            [NotNull] XDocument device);

        [PublicAPI]
        void UpdateExternalConfiguration(
            [NotNull] IDictionary<IPAddress, IPEndPoint> configuration);
    }
}
