/*
 * Gets a read-only list of profile strings for an IdDto, with cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    public interface ISirenAndLightService
    {
        Task<IReadOnlyList<string>> GetProfilesAsync(IdDto idDto, CancellationToken ct);
    }
}
