/*
 * Announces the server on the network over every SSDP client. It first sets each client's
 * multicast TTL, then a background thread waits on a shared scheduler and sends a notify packet
 * through each client whenever an element comes due. Three elements are queued at random delays
 * under two seconds. Only the first re-queues itself after each send, so periodic announcements
 * continue, while the other two fire once. Stopping sends a bye-bye packet per client and then
 * stops the scheduler; the thread returns once its wait yields null.
 */
namespace Telvonex.Net.Ssdp.Private.Server
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using Telvonex.Core.Logging;
    using Telvonex.Net.Ssdp.Private.Common;
    using CA.Core.Timers;
 

    internal class SsdpNotifySender : ISsdpNotifySender, IDisposable
    {
        /// <summary>
        /// Marks scheduled elements that send once and are not re-queued by NotifyThreadLoop; an
        /// element with any other value re-queues itself after its send.
        /// </summary>
        private const string NoSchedule = "NoSchedule";
        private readonly IScheduler<string> announceSchedule;
        /// <summary>
        /// Upper bound for the random start-up delays, so the first announcements are spread over
        /// under two seconds.
        /// </summary>
        private readonly TimeSpan maxRandomAnnounceTime = TimeSpan.FromSeconds(2);
        private readonly Random randomGenerator;
        private readonly SsdpServerSettings serverSettings;
        private readonly IList<ISsdpClient> ssdpClients;

        public SsdpNotifySender(SsdpServerParameters serverParameters, IScheduler<string> announceSchedule)
        {
            this.announceSchedule = announceSchedule;

            serverSettings = serverParameters.ServerSettings;
            randomGenerator = serverParameters.RandomGenerator;
            // ToList enumerates the passed clients once, so later changes to that sequence do not
            // alter which clients are used.
            ssdpClients = serverParameters.Clients.ToList();
        }

        /// <summary>
        /// Starts sending notify packets.
        /// </summary>
        public void StartSendingNotifyPackets()
        {
            Log.Info("Start notify network");
            foreach (ISsdpClient client in ssdpClients)
            {
                // A client whose TTL cannot be set is only logged; it is still used for notify and
                // bye-bye sends.
                try
                {
                    client.SetIPMulticastTimeToLive(serverSettings.PacketTimeToLive);
                }
                catch (SocketException ex)
                {
                    Log.Warn("Could not set TTL on client {0}", ex);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Warn("Could not set TTL on client- already closed {0}", ex);
                }
            }

            Thread thread = new Thread(NotifyThreadLoop);
            // A background thread does not keep the process alive on exit.
            thread.IsBackground = true;

            // Elements are queued before the thread starts, so its first wait already has work;
            // this gives three announcements at random points in the first two seconds.
            announceSchedule.ScheduleElement(RandomTime(maxRandomAnnounceTime), string.Empty);
            announceSchedule.ScheduleElement(RandomTime(maxRandomAnnounceTime), NoSchedule);
            announceSchedule.ScheduleElement(RandomTime(maxRandomAnnounceTime), NoSchedule);
            thread.Start();
        }

        /// <summary>
        /// Sends the BYE BYE packet, used when informing the network of the server going offline. 
        /// </summary>
        public void StopNotifySendingAndSendByeByePacket()
        {
            Log.Info("Start sending good-bye packet.");
            foreach (ISsdpClient client in ssdpClients)
            {
                try
                {
                    // Each packet carries the client's own local address paired with the web
                    // server port, so each interface advertises its own address.
                    SsdpPacket byebyePacket = SsdpPacket.CreateByeByePacket(serverSettings, new IPEndPoint(client.LocalIPEndpoint.Address, serverSettings.WebServerPort));
                    client.SendPacket(byebyePacket);
                }
                catch (SocketException ex)
                {
                    Log.Error("Failed to send notify {0}", ex);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Error("Failed to send notify {0}", ex);
                }
            }

            Log.Info("Sent good-bye packet");
            // Reached after every client has been tried; a socket or disposed error on one client
            // does not stop the others or this call.
            announceSchedule.Stop();
        }

        /// <summary>
        /// Sends one round immediately on the caller's thread without touching the schedule, so the
        /// next periodic announcement keeps its time.
        /// </summary>
        public void ForceSendNotify()
        {
            Log.Debug("Force send notify");
            NotifyWithAllClients();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && announceSchedule != null)
            {
                announceSchedule.Dispose();
            }
        }

        private void NotifyThreadLoop()
        {
            while (true)
            {
                // Blocks until the next element is due; a null result is taken as the scheduler
                // having stopped.
                string taskResult = announceSchedule.WaitForNextScheduledElement();

                if (taskResult == null)
                {
                    Log.Debug("Notify queue has been stopped. Returning.");
                    return; 
                }

                NotifyWithAllClients();

                // Example: a CacheTime of 1800 s gives 900 s, so the next delay is 900 s plus a
                // random part below 900 s, between 900 and 1800 s, always before the cache time
                // runs out.
                TimeSpan halfOfCacheTime = TimeSpan.FromMilliseconds(serverSettings.CacheTime.TotalMilliseconds / 2);

                if (taskResult != NoSchedule)
                {
                    announceSchedule.ScheduleElement(RandomTime(halfOfCacheTime) + halfOfCacheTime, string.Empty);
                }
            }
        }

        /// <summary>
        /// Errors are caught per client, so one failing interface does not stop the rest from being
        /// notified.
        /// </summary>
        private void NotifyWithAllClients()
        {
            foreach (ISsdpClient client in ssdpClients)
            {
                try
                {
                    SsdpPacket notifyPacket = SsdpPacket.CreateNotifyPacket(serverSettings, new IPEndPoint(client.LocalIPEndpoint.Address, serverSettings.WebServerPort));
                    client.SendPacket(notifyPacket);
                }
                catch (ObjectDisposedException ex)
                {
                    Log.Warn("The client has already stopped - could not notify {0}", ex);
                }
                catch (SocketException ex)
                {
                    Log.Error("Failed to send notify {0}", ex);
                }
            }
        }

        private TimeSpan RandomTime(TimeSpan maxTime)
        {
            // NextDouble lies in [0,1), so the result ranges from zero up to, but not including,
            // maxTime.
            return TimeSpan.FromSeconds((this.randomGenerator.NextDouble() * maxTime.TotalSeconds));
        }
    }
}
