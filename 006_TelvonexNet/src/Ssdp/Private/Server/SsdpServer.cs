namespace Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Xml.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Net.Ssdp.Private.Common;
    using Telvonex.Net.Web;

    /// <summary>
    /// Ties together the description web server, the per-address UDP clients, presence notices and
    /// search replies. It owns and disposes all of them.
    /// </summary>
    internal class SsdpServer : ISsdpServer
    {
        private readonly ISimpleWebServer webServer;
        private readonly IList<ISsdpClient> clients;
        private readonly ISsdpNotifySender notifier;
        private readonly ISsdpSearchPacketResponder searchResponder;
        private readonly SsdpServerSettings serverSettings;

        /// <summary>
        /// Constructor for the SsdpServer
        /// </summary>
        /// <param name="serverSettings">The server settings to use in the SsdpServer</param>
        /// <param name="webServerProvider">The webserverprovider, a function that takes a port and returns an ISimpleWebServer</param>
        /// <param name="clientFactory">The client factory that is used to create ssdpclients</param>
        /// <param name="notifySenderProvider">The notify sender provider, a function that given a serverparameter returns a ISsdpNotifySender instance</param>
        /// <param name="searchResponderProvider">The search responder provider, a function that given a serverparameter returns a ISsdpSearchPacketResponder instance</param>
        public SsdpServer(SsdpServerSettings serverSettings, Func<int, ISimpleWebServer> webServerProvider, ISsdpClientFactory clientFactory, Func<SsdpServerParameters, ISsdpNotifySender> notifySenderProvider, Func<SsdpServerParameters, ISsdpSearchPacketResponder> searchResponderProvider)
        {
            Parameter.RequiresNotNull(serverSettings);

            this.serverSettings = serverSettings;
            this.webServer = webServerProvider(serverSettings.WebServerPort);
            // The clients are created once, bound to the multicast port, and shared by the
            // notifier and the responder.
            this.clients = clientFactory.CreateServerClients(serverSettings.IPAddresses, serverSettings.MulticastEndpoint.Port).ToList();
            // The notifier and the responder each get their own Random instance.
            this.notifier = notifySenderProvider(new SsdpServerParameters(serverSettings, this.clients, new Random()));
            this.searchResponder = searchResponderProvider(new SsdpServerParameters(serverSettings, this.clients, new Random()));
            // The description is served at /rootdesc1.xml. UpdateXmlDevice replaces it at the same
            // path.
            this.webServer.AddOrUpdatePage("/rootdesc1.xml", XmlFileHelper.SerializeToXmlString(serverSettings.DeviceDescription));
        }

        /// <summary>
        /// http://www.codermag.com/issues/3/p29-1.html
        /// </summary>
        public void StartServer()
        {
            Log.Info("Entering network");

            // Start Web server to submit our message
            this.webServer.Start();

            // Start to send/listen to messages
            this.notifier.StartSendingNotifyPackets();
            this.searchResponder.StartListenAndRespond();
        }

        public void StopServer()
        {
            Log.Info("Stopping server");

            // Bye-bye is sent before the responder and web server stop, while the clients can
            // still send.
            this.notifier.StopNotifySendingAndSendByeByePacket();
            this.searchResponder.StopListenAndRespond();
            this.webServer.Stop();
        }

        /// <summary>
        /// Update the xml description used by the ssdp device and can be retrieved through http (should only be used URI rootdesc1.xml) 
        /// The web server will be updated and notifies sent (NOTIFY ALIVE)
        /// </summary>
        /// <param name="device">The new xml device description</param>
        public void UpdateXmlDevice(XDocument device)
        {
            Log.Debug("Updating XML description");

            this.serverSettings.DeviceDescription = device;
            // The page is replaced before the forced notice, so peers that fetch after the notice
            // get the new description.
            this.webServer.AddOrUpdatePage("/rootdesc1.xml", XmlFileHelper.SerializeToXmlString(device));
            this.notifier.ForceSendNotify();
        }

        /// <summary>
        /// Update the configuration for special network configuration used for NAT, 
        /// notifies sent (NOTIFY ALIVE)
        /// </summary>
        /// <param name="configuration">A dictionary with the external configuration</param>
        public void UpdateExternalConfiguration(IDictionary<IPAddress, IPEndPoint> configuration)
        {
            Log.Info("Updating external configuration");
            this.serverSettings.ExternalConfigurations = configuration;
            this.notifier.ForceSendNotify();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The responder and notifier are disposed before the clients they share are
                // closed.
                this.searchResponder.Dispose();
                this.notifier.Dispose();
                this.webServer.Dispose();
                foreach (ISsdpClient client in this.clients)
                {
                    client.Dispose();
                }
            }
        }
    }
}
