/*
 * Fetches stream configuration models for the cached cameras of one server, cancellable through
 * the token.
 */
namespace Client.Configuration.Rules.RuleHandling.UI;

using Client.Configuration.Cameras.Record.Data;
using Telvonex.ClientCommunication.Servers;

internal interface IConfigureLiveViewService
{
    Task<IReadOnlyList<StreamConfigurationModel>> GetMediaProfilesForCachedCamerasAsync(ServerId serverId, CancellationToken ct);
}
