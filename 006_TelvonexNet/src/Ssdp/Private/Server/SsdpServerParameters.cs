/*
 * Carries the settings, client list and random generator that SsdpServer hands to the notify
 * sender and search responder factories; the search responder copies Clients into its own list and
 * draws its random reply delays from RandomGenerator.
 */
namespace Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Net.Ssdp.Private.Common;

    internal class SsdpServerParameters
    {
        public SsdpServerParameters(SsdpServerSettings serverSettings, IEnumerable<ISsdpClient> clients, Random randomGenerator)
        {
            ServerSettings = serverSettings;
            Clients = clients;
            RandomGenerator = randomGenerator;
        }

        public SsdpServerSettings ServerSettings { get; private set; }
        public IEnumerable<ISsdpClient> Clients { get; private set; }
        public Random RandomGenerator { get; private set; }
    }
}
