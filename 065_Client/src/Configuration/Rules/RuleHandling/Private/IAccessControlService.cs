/*
 * Reads access control doors and access points for a server. Both methods default their
 * cancellation token, so callers may omit it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    internal interface IAccessControlService
    {
        Task<IEnumerable<AccessControlDoor>> GetDoorsAsync(ServerId serverId, CancellationToken ct = default);

        Task<IEnumerable<AccessControlPoint>> GetAccessPointsAsync(ServerId serverId, CancellationToken ct = default);
    }
}
