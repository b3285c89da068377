/*
 * Collects every network path over which one SSDP device was seen and picks which path to use.
 * AddInfo appends entries and merges duplicates. Nothing removes entries, so the list always holds
 * at least the entry given to the constructor. PrimaryConnection and GetSortedConnectionPaths rank
 * entries by whether the description downloaded, whether either end is link-local, whether the
 * description is hosted externally, and whether the location lies in the local subnet. All access
 * to the list goes through syncRoot, and callers never receive the list itself.
 */
namespace Telvonex.Net.Ssdp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Logging;

    public class SsdpConnectionDataHandler
    {
        /// <summary>
        /// Kept in arrival order; ranking takes the earliest entry of the best tier, so insertion
        /// order breaks ties.
        /// </summary>
        private readonly IList<SsdpDeviceConnectionInfo> connectionList = new List<SsdpDeviceConnectionInfo>();
        private readonly object syncRoot = new object();

        public SsdpConnectionDataHandler(SsdpDeviceConnectionInfo info)
        {
            connectionList.Add(info);
        }

        /// <summary>
        /// Returns the primary connection used in connection handling.
        /// Prefers connections with a successfully downloaded description; falls back to the first added connection.
        /// </summary>
        public SsdpDeviceConnectionInfo PrimaryConnection
        {
            // Every tier requires a downloaded description. The tiers are: first, no link-local
            // end, not external and the location in the subnet; second, the same but externally
            // hosted; third, both ends link-local, not external and in the subnet; fourth, any
            // downloaded entry. If none downloaded, the first entry added is returned, which
            // cannot fail because the constructor always adds one.
            get
            {
                lock (syncRoot)
                {
                    IEnumerable<SsdpDeviceConnectionInfo> connections =
                        connectionList.Where(connection => connection.IsDescriptionDownloadSuccessful)
                            .Where(connection => !connection.IsLocalLinkLocalIPAddress)
                            .Where(connection => !connection.IsRemoteLinkLocalIPAddress)
                            .Where(connection => !connection.IsExternalLocation)
                            .Where(connection => !connection.IsInvalidIP);

                    if (connections.Any())
                    {
                        return connections.First();
                    }

                    IEnumerable<SsdpDeviceConnectionInfo> connections2 =
                        connectionList.Where(connection => connection.IsDescriptionDownloadSuccessful)
                            .Where(connection => !connection.IsLocalLinkLocalIPAddress)
                            .Where(connection => !connection.IsRemoteLinkLocalIPAddress)
                            .Where(connection => connection.IsExternalLocation)
                            .Where(connection => !connection.IsInvalidIP);

                    if (connections2.Any())
                    {
                        return connections2.First();
                    }

                    // Entries with exactly one link-local end never match the first three tiers
                    // and can only be picked by the last two steps.
                    IEnumerable<SsdpDeviceConnectionInfo> connections3 =
                        connectionList.Where(connection => connection.IsDescriptionDownloadSuccessful)
                            .Where(connection => connection.IsLocalLinkLocalIPAddress)
                            .Where(connection => connection.IsRemoteLinkLocalIPAddress)
                            .Where(connection => !connection.IsExternalLocation)
                            .Where(connection => !connection.IsInvalidIP);

                    if (connections3.Any())
                    {
                        return connections3.First();
                    }

                    IEnumerable<SsdpDeviceConnectionInfo> connections4 =
                        connectionList.Where(connection => connection.IsDescriptionDownloadSuccessful);

                    if (connections4.Any())
                    {
                        return connections4.First();
                    }
                    return connectionList.First();
                }
            }
        }

        /// <summary>
        /// Builds new instances under the lock so callers can enumerate them without holding
        /// syncRoot; later flag changes on the originals are not seen in the copies.
        /// </summary>
        internal IList<SsdpDeviceConnectionInfo> ClonedConnectionList
        {
            get
            {
                lock (syncRoot)
                {
                    IList<SsdpDeviceConnectionInfo> clonedList = new List<SsdpDeviceConnectionInfo>();
                    foreach (SsdpDeviceConnectionInfo connection in connectionList)
                    {
                        clonedList.Add(new SsdpDeviceConnectionInfo(connection.RemoteIPAddress, connection.LocalReceivingIPAddress, connection.SubnetMask, connection.XmlDescriptionLocation, connection.IsExternalLocation, connection.IsDescriptionDownloadSuccessful));
                    }

                    return clonedList;
                }
            }
        }
        /// <summary>
        /// PrimaryConnection takes syncRoot again, which is allowed because lock is reentrant on
        /// the same thread. The result depends on the chosen connection's location host, not its
        /// remote address.
        /// </summary>
        public bool HasLimitedNetwork()
        {
            lock (syncRoot)
            {
                var ipAddressHelper = new IPAddressHelper();
                return ipAddressHelper.IsLinkLocal(System.Net.IPAddress.Parse(PrimaryConnection.XmlDescriptionLocation.Host));
            }
        }

        /// <summary>
        /// Because the list is never empty, All cannot return true vacuously; it is true only when
        /// every path's location lies outside its receiving subnet.
        /// </summary>
        public bool OnlyFoundWithInvalidIP()
        {
            lock (syncRoot)
            {
                return connectionList.All(info => info.IsInvalidIP);
            }
        }

        /// <summary>
        /// The other handler's cloned list is built first, so its lock is released before this
        /// handler's lock is taken per entry. The two locks are never held together, and merging a
        /// handler into itself adds nothing new.
        /// </summary>
        public void AddInfo(SsdpConnectionDataHandler ssdpConnectionDataHandler)
        {
            foreach (SsdpDeviceConnectionInfo info in ssdpConnectionDataHandler.ClonedConnectionList)
            {
                AddInfo(info);
            }
        }

        public void AddInfo(SsdpDeviceConnectionInfo newInfo)
        {
            lock (syncRoot)
            {
                bool isNew = true;
                foreach (SsdpDeviceConnectionInfo info in connectionList)
                {
                    // Ports of both endpoints are ignored; only the two addresses, the mask, the
                    // location and the hosting flag identify a path.
                    if (info.RemoteIPAddress.Address.Equals(newInfo.RemoteIPAddress.Address) &&
                        info.LocalReceivingIPAddress.Address.Equals(newInfo.LocalReceivingIPAddress.Address) &&
                        info.SubnetMask.Equals(newInfo.SubnetMask) &&
                        info.XmlDescriptionLocation.Equals(newInfo.XmlDescriptionLocation) &&
                        info.IsExternalLocation == newInfo.IsExternalLocation)
                    {
                        isNew = false;
                        // The download flag can only be raised, never cleared, so a later report
                        // without a download cannot hide an earlier success.
                        if (newInfo.IsDescriptionDownloadSuccessful)
                        {
                            info.IsDescriptionDownloadSuccessful = true;
                        }

                        break;
                    }
                }

                if (isNew)
                {
                    connectionList.Add(newInfo);
                }
            }
        }

        /// <summary>
        /// Returns the sorted connections - the first being the most probable to succeed.
        /// If no acceptable connection was found, all known connections are returned.
        /// </summary>
        public IList<SsdpDeviceConnectionInfo> GetSortedConnectionPaths()
        {
            // The returned list is new, but apart from a synthesized entry it holds the stored
            // instances themselves, so changing them changes this handler.
            lock (syncRoot)
            {
                List<SsdpDeviceConnectionInfo> sortedConnections = new List<SsdpDeviceConnectionInfo>();
                IEnumerable<SsdpDeviceConnectionInfo> primeConnections =
                    connectionList.Where(connection => !connection.IsInvalidIP)
                        .Where(connection => !connection.IsExternalLocation)
                        .Where(connection => !connection.IsLocalLinkLocalIPAddress)
                        .Where(connection => !connection.IsRemoteLinkLocalIPAddress);
                sortedConnections.AddRange(primeConnections);

                IEnumerable<SsdpDeviceConnectionInfo> secondaryConnections =
                    connectionList.Where(connection => connection.IsExternalLocation)
                        .Where(connection => !connection.IsInvalidIP)
                        .Where(connection => !connection.IsLocalLinkLocalIPAddress)
                        .Where(connection => !connection.IsRemoteLinkLocalIPAddress);
                sortedConnections.AddRange(secondaryConnections);

                // Both ends link-local, with no filter on hosting or subnet. The three groups
                // never overlap, because the first two require neither end to be link-local, and
                // they differ from each other by the hosting flag.
                IEnumerable<SsdpDeviceConnectionInfo> tertiaryConnections =
                  connectionList.Where(connection => connection.IsLocalLinkLocalIPAddress)
                      .Where(connection => connection.IsRemoteLinkLocalIPAddress);
                sortedConnections.AddRange(tertiaryConnections);

                // If one non-external path arrived on a link-local local address and another came
                // from a link-local remote address, a combined path is synthesized. It takes the
                // remote endpoint and location from the second path and the local address and mask
                // from the first, with both flags false. It is returned but not stored.
                IEnumerable<SsdpDeviceConnectionInfo> connectionWithLocalAddressButLocalRemoteAddress =
                    connectionList.Where(connection => !connection.IsExternalLocation)
                        .Where(connection => connection.IsLocalLinkLocalIPAddress);

                IEnumerable<SsdpDeviceConnectionInfo> connectionWithLocations =
                    connectionList.Where(connection => !connection.IsExternalLocation)
                        .Where(connection => connection.IsRemoteLinkLocalIPAddress);
                if (connectionWithLocalAddressButLocalRemoteAddress.Any() && connectionWithLocations.Any())
                {
                    SsdpDeviceConnectionInfo info = new SsdpDeviceConnectionInfo(connectionWithLocations.First().RemoteIPAddress, connectionWithLocalAddressButLocalRemoteAddress.First().LocalReceivingIPAddress, connectionWithLocalAddressButLocalRemoteAddress.First().SubnetMask, connectionWithLocations.First().XmlDescriptionLocation, false, false);
                    sortedConnections.Add(info);
                }

                // Only when no group matched and nothing was synthesized, every stored entry is
                // returned in arrival order.
                if (!sortedConnections.Any())
                {
                    sortedConnections.AddRange(connectionList);
                }

                return sortedConnections;
            }
        }
    }
}
