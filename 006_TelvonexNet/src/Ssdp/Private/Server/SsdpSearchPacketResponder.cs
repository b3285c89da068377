namespace Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.Net.Ssdp.Private.Common;
    using CA.Core.Timers;

    /// <summary>
    /// Answers multicast search requests on every client and sends each reply after a random delay,
    /// using a scheduler drained by one background thread.
    /// </summary>
    internal class SsdpSearchPacketResponder : ISsdpSearchPacketResponder
    {
        private const int SearchPacketTimeToLive = 50;

        /// <summary>
        /// Upper bound in seconds for the reply delay, and the fallback used when a request's MX
        /// header is missing or is not an integer.
        /// </summary>
        private const int MaxResponseTimeAllowed = 5;    // note: Not according to http://upnp.org/specs/arch/UPnP-arch-DeviceArchitecture-v1.1.pdf
        private readonly Random randomGenerator;
        private readonly IScheduler<SsdpPacket> responseSchedule;
        private readonly SsdpServerSettings serverSettings;
        private readonly IList<ISsdpClient> clients;

        /// <remarks>
        /// Since the maximum reply time (MX) can be aggressively set to 120s ideally the StopListenAndRespond should just 
        /// wait for the last request to arrive and reply before it continues and not just return immediately. <br />
        ///  SsdPacket 3.2<br />
        ///  A UPnP 1.0 device MUST wait a random time between 0 and MX seconds before it sends its response. oncluded we 
        /// should set MX to the shortest acceptable value in the specification avoiding unnecessary hanging when stopping.<br />
        /// Although UDA 1.0 specifies a maximum MX value of 120, it is RECOMMENDED that control points set their initial MX
        /// value less than 5. The reasoning behind this is to allow a control point to take advantage of faster sited devices 
        /// and allow those to respond quickly. Any devices with slower internet connections or response capabilities will be
        /// justified in providing their response in the upper nearer the value of 5.<br />
        /// http://upnp.org/specs/arch/UPnP-arch-DeviceArchitecture-v1.1.pdf <br />
        public SsdpSearchPacketResponder(SsdpServerParameters serverParameters, IScheduler<SsdpPacket> responseSchedule)
        {
            this.responseSchedule = responseSchedule;

            this.serverSettings = serverParameters.ServerSettings;
            // Copies the clients into a list so that start, stop and reply all walk the same fixed
            // set, even if the given sequence is lazy.
            this.clients = serverParameters.Clients.ToList();
            this.randomGenerator = serverParameters.RandomGenerator;
        }

        /// <summary>
        /// http://upnpmessageclient.codeplex.com/SourceControl/latest#Source/UPnPMessageListener.cs
        /// Listens for M-SEARCH from clients on the socket.
        /// </summary>
        public void StartListenAndRespond()
        {
            Log.Debug("Starts to listen and respond");
            // The reply thread starts before any client receives, so the first scheduled reply is
            // always drained. It exits only when the scheduler returns null after Stop.
            new Thread(this.SendResponseThread) { IsBackground = true }.Start();
            foreach (ISsdpClient client in this.clients)
            {
                // Each client is handled on its own, so one interface that fails to join or start
                // does not stop the others from listening.
                try
                {
                    Log.Debug("Start receive on: " + client.LocalIPEndpoint);
                    client.JoinMulticastGroup(SearchPacketTimeToLive, this.serverSettings.MulticastEndpoint.Address);
                    // The handler is attached before receiving starts, so no packet is raised
                    // before it is wired.
                    client.PacketReceived += this.SearchPacketReceived;
                    client.StartReceivingPackets();
                }
                catch (SocketException ex)
                {
                    Log.Warn("Could not start listening on address {0}", ex);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Warn("Could not start listening - client already closed {0}", ex);
                }
            }
        }

        /// <summary>
        /// http://upnpmessageclient.codeplex.com/SourceControl/latest#Source/UPnPMessageListener.cs
        /// </summary>
        public void StopListenAndRespond()
        {
            Log.Debug("Stop listening");

            foreach (ISsdpClient client in this.clients)
            {
                try
                {
                    // The handler below is always detached, even when dropping the group fails.
                    client.DropMulticastGroup(this.serverSettings.MulticastEndpoint.Address);
                }
                catch (SocketException ex)
                {
                    Log.Warn("Could not drop multicast group. {0}", ex);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Warn("Could not drop multicast group - client already closed {0}", ex);
                }
                
                client.PacketReceived -= this.SearchPacketReceived;
            }
            
            // Stopping the scheduler makes the reply thread receive null and return. Replies still
            // waiting are not sent.
            this.responseSchedule.Stop();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && this.responseSchedule != null)
            {
                this.responseSchedule.Dispose();
            }
        }

        /// <summary>
        /// http://www.codescratcher.com/csharp/csharp-multicast-send-udp-packet-multiple-end-user-application-to-find-each-other-ssdp-client-server-protocol/
        /// http://oreilly.com/windows/archive/csharp-network-programming-udp.html
        /// </summary>
        private void SearchPacketReceived(object sender, SsdpPacketReceivedEventArgs e)
        {
            // Only requests whose search target matches our settings get a reply. Everything else
            // is dropped silently.
            if (SsdpPacketParser.SearchTargetMatches(e.ReceivedPacket, this.serverSettings.SearchTarget))
            {
                this.ScheduleSearchResponse(e.ReceivedPacket);
            }
        }

        private void ScheduleSearchResponse(SsdpPacket searchPacket)
        {
            int intMaxResponseTimeAllowed;
            // MX is clamped to the range 0 to MaxResponseTimeAllowed. For example, MX 120 gives 5,
            // MX -3 gives 0, and MX "abc" falls back to 5.
            if (!int.TryParse(searchPacket["MX"], out intMaxResponseTimeAllowed))
            {
                Log.Error("Could not parse the maximum time.");
                intMaxResponseTimeAllowed = MaxResponseTimeAllowed;
            }
            else
            {
                //Make sure the given value is within [0;MaxResponseTimeAllowed]
                intMaxResponseTimeAllowed = Math.Max(0, intMaxResponseTimeAllowed);
                intMaxResponseTimeAllowed = Math.Min(intMaxResponseTimeAllowed, MaxResponseTimeAllowed);
            }

            var maxTime = TimeSpan.FromSeconds(intMaxResponseTimeAllowed);

            try
            {
                // A reply that is scheduled after Stop throws SchedulerStoppedException, which is
                // swallowed here so the receive threads are not brought down.
                this.responseSchedule.ScheduleElement(this.RandomTime(maxTime), searchPacket);
            }
            catch (SchedulerStoppedException)
            {
                // Too late. Ignore.
                Log.Warn("Handled a SchedulerStoppedException. Ignored since the service is stopping.");
            }
        }

        private TimeSpan RandomTime(TimeSpan maxTime)
        {
            // Gives a uniform delay between 0 and maxTime. For example, NextDouble 0.4 with a 5 s
            // maximum gives 2 s. A maximum of 0 means an immediate reply.
            return TimeSpan.FromSeconds(this.randomGenerator.NextDouble() * maxTime.TotalSeconds);
        }

        /// <summary>
        /// Runs on a background thread and sends scheduled replies one at a time until the
        /// scheduler signals stop with null.
        /// </summary>
        private void SendResponseThread()
        {
            for (;;)
            {
                SsdpPacket nextSearchPacket = this.responseSchedule.WaitForNextScheduledElement();
                if (nextSearchPacket == null)
                {
                    // A null packet indicates that the queue has stopped.
                    Log.Debug("M-SEARCH queue has been stopped. Returning.");
                    return;
                }

                this.RespondToSearchPacket(nextSearchPacket);
            }
        }

        private void RespondToSearchPacket(SsdpPacket searchPacket)
        {
            // http://www.divami.com/blog/upnp-part-2-ssdp
            foreach (var client in this.clients)
            {
                try
                {
                    // http://upnp.org/specs/arch/UPnP-arch-DeviceArchitecture-v1.1.pdf
                    // 1.3.2 - Device Description (LOCATION) &  1.2.2 - Search Response (LOCATION)
                    var localIpAndWebServerPort = new IPEndPoint(client.LocalIPEndpoint.Address, this.serverSettings.WebServerPort);
                    SsdpPacket responsePacket = SsdpPacket.CreateResponsePacket(this.serverSettings, searchPacket.SourceIPEndPoint, localIpAndWebServerPort);
                    client.SendPacket(responsePacket);
                }
                catch (ObjectDisposedException ex)
                {
                    // Happens when stopping while still getting packages
                    Log.Info("Failed to send response to {0} probably stopping server, {1}", searchPacket.SourceIPEndPoint, ex);
                }
                catch (SocketException ex)
                {
                    Log.Warn(string.Format(CultureInfo.InvariantCulture, "Failed to send response to {0} via local {1}", searchPacket.SourceIPEndPoint, client.LocalIPEndpoint), ex);
                }
            }
        }
    }
}
