/*
 * Listens for mDNS service announcements on the local multicast interfaces and turns each valid
 * answer into a DiscoveredServer raised through ServerDiscovered. Start snapshots the local IPv4
 * multicast interfaces, follows interface changes and starts a MulticastService with a
 * ServiceDiscovery on top. Every interface the multicast service reports triggers a query for the
 * full service name. Answers whose first canonical name starts with that name are parsed from
 * their additional records: TXT properties, SRV port and A address. Stop unhooks and disposes
 * everything and leaves a fresh MulticastService so Start can run again; the interface snapshot is
 * shared under syncRoot.
 */
namespace Client.Application.ServerDiscovery.Private;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Telvonex.Net.NicMonitor;
using CA.Core.ApplicationSettings;
using Makaretu.Dns;
using Client.Views.Cameras;
using MessageEventArgs = Makaretu.Dns.MessageEventArgs;

internal class MdnsReceiver
    : IMdnsReceiver
{
    /// <summary>
    /// Minimum number of additional records (TXT, SRV and A); fewer are rejected, while more only
    /// log a warning.
    /// </summary>
    private const int ExpectedResourceRecordsSize = 3;
    private readonly IIPAddressHelper ipAddressHelper;
    private readonly INetworkInterfaceMonitor networkInterfaceMonitor;
    private readonly IServerDefaultValues serverDefaultValues;
    private readonly IServerDiscoveryNames serverDiscoveryNames;
    private MulticastService multicastService;
    private ServiceDiscovery? serviceDiscovery;
    /// <summary>
    /// Snapshot read by IsServerLocal and replaced whole when interfaces change; access goes
    /// through syncRoot.
    /// </summary>
    private IList<NetworkInterfaceWithAddresses> localNetworkInterfaces;
    private readonly object syncRoot = new ();
    /// <summary>
    /// Set by Start before it takes the lock and cleared by Stop inside it; makes a repeated Start
    /// or Stop return early.
    /// </summary>
    private bool isRunning;
    /// <summary>
    /// Used with a split count of 2, so only the first '=' separates key from value.
    /// </summary>
    internal static readonly char[] EqualSign = "=".ToCharArray();

    public MdnsReceiver(IIPAddressHelper ipAddressHelper, INetworkInterfaceMonitor networkInterfaceMonitor, IServerDefaultValues serverDefaultValues, IServerDiscoveryNames serverDiscoveryNames)
    {
        this.ipAddressHelper = ipAddressHelper;
        this.networkInterfaceMonitor = networkInterfaceMonitor;
        this.serverDefaultValues = serverDefaultValues;
        this.serverDiscoveryNames = serverDiscoveryNames;
        this.localNetworkInterfaces = new List<NetworkInterfaceWithAddresses>();
        this.multicastService = new MulticastService();
        // An empty handler keeps the event non-null when it is raised.
        this.ServerDiscovered += (_, _) => { };
    }

    public event EventHandler<DiscoveredServerEventArgs> ServerDiscovered;

    public void Start()
    {
        Log.Info("Starting MDNS receiver.");
        if (this.isRunning)
        {
            Log.Info("Finished starting MDNS receiver, it's already started.");
            return;
        }

        this.isRunning = true;

        lock (this.syncRoot)
        {
            // Filled before discovery starts so locality checks on the first answers have
            // interfaces to compare against.
            this.localNetworkInterfaces = this.ipAddressHelper.LocalMulticastInterfacesWithIpV4Addresses().ToList();
            this.networkInterfaceMonitor.NetworkInterfacesChanged += this.HandleNetworkInterfacesChanged;
            this.networkInterfaceMonitor.StartMonitor();

            // Rebuilt on every Start because Stop disposes it and sets it to null; handlers are
            // attached before the multicast service starts so early interface and answer events
            // reach them.
            this.serviceDiscovery = new ServiceDiscovery(this.multicastService);
            this.serviceDiscovery.ServiceInstanceDiscovered += this.HandleServiceInstanceDiscovered;
            this.multicastService.NetworkInterfaceDiscovered += this.HandleNetworkInterfaceDiscovered;
            this.multicastService.Start();

            Log.Info("Finished starting MDNS receiver.");
        }
    }

    public void Stop()
    {
        lock (this.syncRoot)
        {
            Log.Info("Stopping MDNS receiver.");
            if (!this.isRunning)
            {
                Log.Info("Finished stopping MDNS receiver, it's already stopped.");
                return;
            }

            this.isRunning = false;

            this.networkInterfaceMonitor.NetworkInterfacesChanged -= this.HandleNetworkInterfacesChanged;
            this.networkInterfaceMonitor.StopMonitor();

            this.multicastService.NetworkInterfaceDiscovered -= this.HandleNetworkInterfaceDiscovered;
            this.multicastService.Stop();
            this.multicastService.Dispose();
            // The disposed service cannot be restarted, so a new one is left ready for the next
            // Start.
            this.multicastService = new MulticastService();

            this.serviceDiscovery!.ServiceInstanceDiscovered -= this.HandleServiceInstanceDiscovered;
            this.serviceDiscovery.Dispose();
            this.serviceDiscovery = null;

            Log.Info("Finished stopping MDNS receiver.");
        }
    }

    /// <summary>
    /// Takes the first TXT, SRV and A record and validates each step; any failure logs a warning,
    /// sets discoveredServer to null and returns false.
    /// </summary>
    public bool TryConvertResourceRecordsDataToDiscoveredServer(IReadOnlyList<ResourceRecord> resourceRecords, out DiscoveredServer? discoveredServer)
    {
        if (resourceRecords.Count < ExpectedResourceRecordsSize)
        {
            Log.Warn($"Unexpected format. The list of resource records did not contain enough objects.");
            discoveredServer = null;
            return false;
        }

        if (resourceRecords.Count > ExpectedResourceRecordsSize)
        {
            Log.Warn($"Found more resource records than expected.");
        }

        var textData = resourceRecords.OfType<TXTRecord>().FirstOrDefault();
        if (textData?.Strings == null)
        {
            Log.Warn($"Unexpected format. Unable to find 'txt.Strings'.");
            discoveredServer = null;
            return false;
        }

        var serviceBusData = resourceRecords.OfType<SRVRecord>().FirstOrDefault();
        if (serviceBusData?.Port == null)
        {
            Log.Warn($"Unexpected format. Unable to find port.");
            discoveredServer = null;
            return false;
        }

        // A port equal to the default remoting base port becomes null, meaning the default
        // applies; any other port later gets the remoting offset added, e.g. with offset 2 an
        // announced 9100 becomes 9102.
        int? port = serviceBusData!.Port;
        if (this.serverDefaultValues.DefaultRemotingBasePort == port)
        {
            port = null;
        }

        var addressData = resourceRecords.OfType<ARecord>().FirstOrDefault();
        if (addressData?.Address == null)
        {
            Log.Warn($"Unexpected format. Unable to find ip address.");
            discoveredServer = null;
            return false;
        }

        IPAddress address = addressData?.Address!;

        // Non-fatal exceptions thrown while reading the properties are turned into a false result
        // instead of reaching the event handler.
        try
        {
            if (!TryToConvertPropertiesToDictionary(textData.Strings, out var propertyDictionary))
            {
                Log.Warn($"Unexpected format. Some properties did not follow the key=value format. Properties:  '{string.Join(",", textData.Strings.ToArray())}'");
                discoveredServer = null;
                return false;
            }

            if (!CheckIfDictionaryHasCorrectKeys(propertyDictionary!))
            {
                Log.Warn($"Unexpected format. All expected keys did not exist in {string.Join(",", textData.Strings.ToArray())}");
                discoveredServer = null;
                return false;
            }

            if (!Guid.TryParse(propertyDictionary![ServerDiscoveryKeys.MdnsPropertyKeyServerId], out var serverGuid))
            {
                Log.Warn($"Unexpected format. Could not parse server id: '{propertyDictionary[ServerDiscoveryKeys.MdnsPropertyKeyServerId]}'");
                discoveredServer = null;
                return false;
            }

            ServerId serverId = new ServerId(serverGuid);

            var serverName = propertyDictionary[ServerDiscoveryKeys.MdnsPropertyKeyServerName];
            if (string.IsNullOrWhiteSpace(serverName))
            {
                Log.Warn($"Unexpected format. Server name is either null, empty or whitespace. Server name: '{serverName}'");
                discoveredServer = null;
                return false;
            }

            // The inventory id is optional: if missing or not a Guid it stays InventoryId.Empty
            // and only a debug message is logged.
            var inventoryId = InventoryId.Empty;
            if (propertyDictionary.TryGetValue(ServerDiscoveryKeys.MdnsPropertyKeyInventoryId, out var inventoryIdString) &&
                Guid.TryParse(inventoryIdString, out var inventoryIdAsGuid))
            {
                inventoryId = new InventoryId(inventoryIdAsGuid);
            }
            else
            {
                Log.Debug($"Inventory id is either null, empty or whitespace. The server may not have been onboarded. Received id: '{inventoryIdString}'");
            }

            // The product version is kept as a raw string and only checked for whitespace, while
            // the protocol version below must parse as a System.Version such as "1.2".
            string productVersion = propertyDictionary[ServerDiscoveryKeys.MdnsPropertyKeyProductVersion];
            if (string.IsNullOrWhiteSpace(productVersion))
            {
                Log.Warn($"Unexpected format. Product version is either null, empty or whitespace. Product version: '{productVersion}'");
                discoveredServer = null;
                return false;
            }

            if (!Version.TryParse(propertyDictionary[ServerDiscoveryKeys.MdnsPropertyKeyProtocolVersion], out var protocolVersion))
            {
                Log.Warn($"Unexpected format. Could not parse protocol version: '{propertyDictionary[ServerDiscoveryKeys.MdnsPropertyKeyProtocolVersion]}'");
                discoveredServer = null;
                return false;
            }

            // Compares the A record address with the interface snapshot.
            var addressIsLocal = this.IsServerLocal(address);

            if (port != null)
            {
                port += this.serverDefaultValues.DefaultRemotingPortOffset;
            }

            // Each result is marked as an announcement and stamped with the UTC time of parsing.
            discoveredServer = new DiscoveredServer(
                serverName,
                protocolVersion,
                productVersion,
                serverId,
                inventoryId,
                address.ToString()!,
                port,
                NotificationType.Announce,
                addressIsLocal,
                DateTime.UtcNow);

            return true;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Unexpected format. Unable to parse some additional property: '{string.Join(",", textData.Strings.ToArray())}'");
            discoveredServer = null;
            return false;
        }
    }

    /// <summary>
    /// Returns true when any address on any snapshotted interface equals the server address; an
    /// empty snapshot gives false.
    /// </summary>
    private bool IsServerLocal(IPAddress serverAddress)
    {
        lock (this.syncRoot)
        {
            foreach (var nic in this.localNetworkInterfaces)
            {
                if (nic.Addresses.Any(localIp => Equals(localIp.Address, serverAddress)))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The inventory id is deliberately not required here, since it is optional for a valid server.
    /// </summary>
    private bool CheckIfDictionaryHasCorrectKeys(Dictionary<string, string> dictionary)
    {
        return dictionary.ContainsKey(ServerDiscoveryKeys.MdnsPropertyKeyProductVersion)
               && dictionary.ContainsKey(ServerDiscoveryKeys.MdnsPropertyKeyProtocolVersion)
               && dictionary.ContainsKey(ServerDiscoveryKeys.MdnsPropertyKeyServerId)
               && dictionary.ContainsKey(ServerDiscoveryKeys.MdnsPropertyKeyServerName);
    }

    /// <summary>
    /// Runs for each interface the multicast service reports, so servers on that interface are
    /// asked to answer; serviceDiscovery is set in Start before this handler is attached.
    /// </summary>
    private void HandleNetworkInterfaceDiscovered(object sender, NetworkInterfaceEventArgs e)
    {
        this.serviceDiscovery!.QueryServiceInstances(this.serverDiscoveryNames.MdnsServiceNameFull);
    }

    private void HandleServiceInstanceDiscovered(object sender, ServiceInstanceDiscoveryEventArgs e)
    {
        // Only the first answer's canonical name is checked, and it must begin with the full
        // service name; other answers are ignored silently.
        var canonicalName = e.Message?.Answers?.FirstOrDefault()?.CanonicalName;

        if (string.IsNullOrWhiteSpace(canonicalName)
            || !canonicalName.StartsWith(this.serverDiscoveryNames.MdnsServiceNameFull, StringComparison.InvariantCulture))
        {
            return;
        }

        if (!this.TryCreateDiscoveredEventArg(e, out DiscoveredServerEventArgs? eventArgs))
        {
            return;
        }

        // eventArgs is non-null here because TryCreateDiscoveredEventArg returned true.
        this.ServerDiscovered?.Invoke(this, eventArgs!);
    }

    /// <summary>
    /// The server data is read from the message's additional records, not from its answers.
    /// </summary>
    private bool TryCreateDiscoveredEventArg(MessageEventArgs e, out DiscoveredServerEventArgs? discoveredServerEventArgs)
    {
        if (e.Message?.AdditionalRecords == null)
        {
            Log.Warn($"Unexpected format. Unable to find 'AdditionalRecords'.");
            discoveredServerEventArgs = null;
            return false;
        }

        var resourceRecords = e.Message.AdditionalRecords;

        if (!this.TryConvertResourceRecordsDataToDiscoveredServer(resourceRecords, out var result))
        {
            discoveredServerEventArgs = null;
            return false;
        }

        discoveredServerEventArgs = new DiscoveredServerEventArgs(result!);
        return true;
    }

    /// <summary>
    /// Each string must contain '='; the key is lowercased with the invariant culture and the value
    /// is kept verbatim, so "Name=A=B" gives key "name" and value "A=B". A string without '=' fails
    /// the whole set; a repeated key keeps its first value and logs a warning. An empty list
    /// succeeds with an empty dictionary, which the key check then rejects.
    /// </summary>
    private static bool TryToConvertPropertiesToDictionary(List<string> properties, out Dictionary<string, string> propertyDictionary)
    {
        propertyDictionary = new Dictionary<string, string>();
        foreach (var keyValuePair in properties)
        {
            if (!keyValuePair.Contains('=', StringComparison.Ordinal))
            {
                return false;
            }

            var keyValue = keyValuePair.Split(EqualSign, 2);
            var key = keyValue[0].ToLower(CultureInfo.InvariantCulture);
            var value = keyValue[1];
            if (!propertyDictionary.ContainsKey(key))
            {
                propertyDictionary[key] = value;
            }
            else
            {
                Log.Warn($"Tried to add key: '{key}' that already existed");
            }
        }

        return true;
    }

    /// <summary>
    /// Raised by the interface monitor; the new snapshot replaces the old one under syncRoot so
    /// IsServerLocal never iterates a list while it is being swapped.
    /// </summary>
    private void HandleNetworkInterfacesChanged(object? sender, EventArgs e)
    {
        lock (this.syncRoot)
        {
            this.localNetworkInterfaces = this.ipAddressHelper.LocalMulticastInterfacesWithIpV4Addresses().ToList();
        }
    }
}
