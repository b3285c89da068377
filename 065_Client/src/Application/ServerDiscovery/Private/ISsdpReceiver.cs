/*
 * Discovers servers over SSDP: Start and Stop bracket listening, two events report arrivals and
 * departures, and announcements can be requested on demand.
 */
namespace Client.Application.ServerDiscovery.Private
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  internal interface ISsdpReceiver
  {
    event EventHandler<DiscoveredServerEventArgs> ServerDiscovered;

    event EventHandler<DiscoveredServerEventArgs> ServerLeftNetwork;

    bool Start();

    void Stop();

    Task RequestAnnouncementAsync(CancellationToken ct);
  }
}
