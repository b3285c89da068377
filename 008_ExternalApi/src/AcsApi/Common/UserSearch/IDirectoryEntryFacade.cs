using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.UserSearch.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Common.UserSearch
{
    /// <summary>
    /// Service contract for searching directory users. Results are cached on the server between
    /// calls, so paging with a later start index reads from the same result set while it stays
    /// active.
    /// </summary>
    [ServiceContract]
    public interface IDirectoryEntryFacade
    {
        /// <summary>
        /// Start searching for directory entries from server
        /// </summary>
        /// <param name="inactivityTimeoutInSeconds">the inactivity timeout that decides how long result cache should be maintained on server</param>
        /// <param name="startIndex">start index of the desired entries</param>
        /// <param name="numberOfEntries">number of desired entries, if no value specified, server will return all entries</param>
        /// <param name="selectedProperties">specific properties selection</param>
        /// <param name="filter">filter criteria</param>
        [HttpGet]
        [HttpPost]
        [ExpectedSlowResponse]
        Task<GetEntriesResponseDto> GetEntriesAsync(int? inactivityTimeoutInSeconds,
                                                          int startIndex,
                                                          int? numberOfEntries,
                                                          IReadOnlyList<string> selectedProperties,
                                                          IReadOnlyDictionary<string, List<string>> filter,
                                                          CancellationToken ct);

        /// <summary>
        /// Returns the directory account the server is connected to for searches. It takes no
        /// cancellation token, so a caller cannot abort it once sent.
        /// </summary>
        [HttpGet]
        [HttpPost]
        Task<GetConnectedAccountResponseDto> GetConnectedAccountAsync();
    }
}
