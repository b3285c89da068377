/*
 * Single-instance cache mapping integer ids to recorded event types, with Start and Stop calls and
 * a cancellable refresh across the given servers.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.Controls.TimeLine;

[SingleInstance]
public interface IEventTypeCacheService
{
    IDictionary<int, RecordedEventType> EventTypes { get; }

    void Start();
    void Stop();

    Task RefreshAsync(IReadOnlyList<ServerId> serverIds, CancellationToken cancellationToken);
}
