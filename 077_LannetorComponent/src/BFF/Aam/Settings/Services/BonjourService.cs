/*
 * Discovers servers that advertise the "_telvonex-lannetor._tcp" service over multicast DNS and
 * keeps them in an in-memory list. It publishes a bus message whenever a server appears, changes
 * or shuts down. Start wires the discovery events, starts the multicast listener and launches a
 * background loop that sends one query and then polls every 30 seconds for active Bonjour
 * websocket subscriptions. When none remain, or the loop throws, Stop tears discovery down,
 * publishes Closed for every listed server and clears the list. Both event handlers parse the mDNS
 * message into a server DTO and match entries by Id.
 */
using Lannetor.Component.BFF.Aam.Settings.Models;
using Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;
using Lannetor.Component.BFF.Aam.Settings.Dto;
using Lannetor.Component.BFF.WS;
using Lannetor.Component.Telemetry;
using Makaretu.Dns;
using MassTransit;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.BFF.Aam.Settings.Services;

public class BonjourService : IBonjourService
{
    private readonly IBus _bus;
    private readonly IWebSocketSubscriber _webSocketSubscriber;
    private readonly ITelemetryService _telemetry;
    private readonly ILogger<BonjourService> _logger;

    private const string AamBonjourServiceName = "_telvonex-lannetor._tcp";
    private static readonly DomainName AamBonjourDomainName = new("_telvonex-lannetor._tcp");

    /// <summary>
    /// Filled only by the event handlers and emptied by Stop; entries are replaced by Id, so one Id
    /// appears at most once.
    /// </summary>
    private readonly List<AamBonjourServerDto> Servers;

    /// <summary>
    /// Set true only at the end of Start and cleared by Stop, so a Start after Stop rebuilds
    /// discovery from scratch.
    /// </summary>
    private bool running;

    /// <summary>
    /// Internal so an instance can be assigned before Start, which only creates one when this is
    /// null; Stop disposes it and resets it to null.
    /// </summary>
    internal ServiceDiscovery? ServiceDiscovery;

    public BonjourService(IBus bus, IWebSocketSubscriber subscriber, ITelemetryService telemetryService, ILogger<BonjourService> logger)
    {
        _bus = bus;
        _webSocketSubscriber = subscriber;
        _telemetry = telemetryService;
        _logger = logger;

        Servers = [];
    }

    public bool IsRunning() => running;

    public IReadOnlyList<AamBonjourServerDto> GetDiscoveredServers() => Servers.AsReadOnly();

    public void Start()
    {
        if (running)
        {
            return;
        }

        ServiceDiscovery ??= new ServiceDiscovery(new MulticastService());

        ServiceDiscovery.ServiceInstanceDiscovered += HandleServiceInstanceDiscovered;
        ServiceDiscovery.ServiceInstanceShutdown += HandleServiceInstanceShutdown;

        // Asks the multicast service to drop repeated identical messages, so one announcement is
        // not handled twice.
        ServiceDiscovery.Mdns.IgnoreDuplicateMessages = true;
        ServiceDiscovery.Mdns.Start();

        // Fire-and-forget: the task is not awaited, and its errors are caught and reported inside
        // StartAamServerDiscoveryAsync.
        _ = Task.Run(async () =>
            {
                await StartAamServerDiscoveryAsync();
            });
        
        running = true;
    }

    private async Task StartAamServerDiscoveryAsync()
    {
        try
        {
            _logger.LogInformation("Started bonjour service discovery.");

            // Only this single query is sent; later announcements and shutdowns reach the service
            // through the event handlers.
            ServiceDiscovery?.QueryServiceInstances(AamBonjourDomainName);

            var topics = _webSocketSubscriber.GetActiveSubscriptionTopics();

            // Discovery stays alive only while at least one websocket client holds a Bonjour
            // subscription; with zero subscribers the loop is skipped and discovery stops right
            // after the query.
            while (topics.ActiveBonjourSubscriptions > 0)
            {
                await Task.Delay(30_000);
                topics = _webSocketSubscriber.GetActiveSubscriptionTopics();
            }
        }
        catch (Exception exc)
        {
            _logger.LogError(exc, "Bonjour service discovery stopped unexpectedly.");
            _telemetry.SendException(TelemetryCategory.Web, exc);
        }
        finally
        {
            // Runs on both normal exit and failure, so discovery is always torn down when the loop
            // ends.
            Stop();
        }
    }

    internal void Stop()
    {
        running = false;
        if (ServiceDiscovery != null)
        {
            ServiceDiscovery.Mdns.Stop();

            ServiceDiscovery.ServiceInstanceDiscovered -= HandleServiceInstanceDiscovered;
            ServiceDiscovery.ServiceInstanceShutdown -= HandleServiceInstanceShutdown;

            ServiceDiscovery.Dispose();
            ServiceDiscovery = null;
        }

        // Iterates a copy, and each Publish task is not awaited before the list is cleared below.
        foreach (var server in Servers.ToList())
        {
            _bus.Publish(new BonjourServerMessage
            {
                Status = AamServerStatus.Closed,
                Server = server
            });
        }

        Servers.Clear();

        _logger.LogInformation("Stopped bonjour service discovery.");
    }

    private void HandleServiceInstanceDiscovered(object? _, ServiceInstanceDiscoveryEventArgs e)
    {
        if (!IsAamServer(e.ServiceInstanceName))
        {
            return;
        }

        var server = ParseAamServer(e.Message);
        if (server is null)
        {
            _logger.LogError("Failed to parse information about AAM server");
            return;
        }

        // A server seen again with the same Id is ignored if EqualsTo reports no change; otherwise
        // a Changed message is sent and the entry is replaced.
        var existingServer = Servers.Find(s => s.Id == server.Id); 
        if (existingServer is not null)
        {
            if (existingServer.EqualsTo(server))
            {
                return;
            }

            _ = _bus.Publish(new BonjourServerMessage
            {
                Status = AamServerStatus.Changed,
                Server = server
            });

            // Remove then Add moves the updated entry to the end of the list.
            Servers.Remove(existingServer);
            Servers.Add(server);
        }
        else
        {
            _ = _bus.Publish(new BonjourServerMessage
            {
                Status = AamServerStatus.Discovered,
                Server = server
            });

            Servers.Add(server);
            _logger.LogInformation("Discovered {ServerName} as {ServerIp} via {RemoteEndPoint}", server.Hostname, server.IpAddress, e.RemoteEndPoint);
        }
    }

    private void HandleServiceInstanceShutdown(object? sender, ServiceInstanceShutdownEventArgs e)
    {
        if (!IsAamServer(e.ServiceInstanceName))
        {
            return;
        }

        var closedServer = ParseAamServer(e.Message);
        if (closedServer is null)
        {
            _logger.LogError("Failed to parse AAM Pro Bonjour message {Message}", e.Message);
            return;
        }

        // Closed is published even when the server was never in the list.
        _ = _bus.Publish(new BonjourServerMessage
        {
            Status = AamServerStatus.Closed,
            Server = closedServer
        });

        Servers.RemoveAll(server => server.Id == closedServer.Id);

        _logger.LogInformation("AAM Pro server {ServerName} as {ServerIp} with endpoint {RemoteEndPoint} closed down", closedServer.Hostname, closedServer.IpAddress, e.RemoteEndPoint);
    }

    private AamBonjourServerDto? ParseAamServer(Message message)
    {
        // Uses the first SRV and first A record among the additional records; only the TXT record
        // must belong to this service.
        var srv = message.AdditionalRecords.OfType<SRVRecord>().FirstOrDefault();
        if (srv is null)
        {
            _logger.LogWarning("No 'SRVRecord' found");
            return null;
        }

        var a = message.AdditionalRecords.OfType<ARecord>().FirstOrDefault();
        if (a is null)
        {
            _logger.LogWarning("No 'ARecord' found");
            return null;
        }

        var txt = message.AdditionalRecords.OfType<TXTRecord>().FirstOrDefault(r => r.CanonicalName.Contains(AamBonjourServiceName));
        if (txt is null)
        {
            _logger.LogWarning("No 'TXTRecord' found");
            return null;
        }

        // The display name is every label before the last three. For
        // "Front.Desk._telvonex-lannetor._tcp.local" there are 5 labels, giving "Front.Desk". Fewer than
        // 4 labels would leave nothing.
        if (txt.Name.Labels.Count < 4)
        {
            _logger.LogWarning("No display name set in AAM Pro.");
            return null;
        }
        var displayName = string.Join(".", txt.Name.Labels.ToArray()[..(txt.Name.Labels.Count - 3)]);

        // For a TXT string "hostname=desk01" this yields "desk01"; missing hostname or "sn="
        // entries reject the whole server.
        var hostname = FirstSubstringAfterPrefix(txt.Strings, "hostname=");
        if (hostname is null)
        {
            _logger.LogWarning("No host name found");
            return null;
        }

        var serialNumber = FirstSubstringAfterPrefix(txt.Strings, "sn=");
        if (serialNumber is null)
        {
            _logger.LogWarning("No serial number found");
            return null;
        }

        return new AamBonjourServerDto
        {
            DisplayName = displayName,
            IpAddress = $"{a.Address}:{srv.Port}",
            Hostname = hostname,
            SerialNumber = serialNumber
        };
    }

    /// <summary>
    /// A case-sensitive substring test on the full instance name, so any name containing the
    /// service type matches.
    /// </summary>
    private static bool IsAamServer(DomainName domain) => domain.ToString().Contains(AamBonjourServiceName, StringComparison.InvariantCulture);

    private static string? FirstSubstringAfterPrefix(IEnumerable<string> strings, string prefix)
    {
        // Returns the rest of the first string starting with the prefix, or null when none does.
        return strings.FirstOrDefault(s => s.StartsWith(prefix))?[prefix.Length..];
    }
}
