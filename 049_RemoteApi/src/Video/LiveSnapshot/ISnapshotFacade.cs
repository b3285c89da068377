/*
 * Declares one call that fetches encoded snapshots for a set of ids and returns them as a
 * read-only list.
 */
using WindowsClientApi.Common;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Threading;

namespace WindowsClientApi.Video.LiveSnapshot
{
    [ServiceContract]
    public interface ISnapshotFacade 
    {
        Task<IReadOnlyList<EncodedSnapshotDto>> TryGetEncodedSnapshotsAsync(IEnumerable<IdDto> ids, CancellationToken ct);
    }
}
