using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

// Supress "Missing XML comment for publicly visible type or member "Snapshot..."" constantly
#pragma warning disable 1591
namespace WindowsClientApi.Video.Snapshots
{
  [ServiceContract]
  public interface ISnapshotFacade
  {
    /// <summary>
    /// Returns a read-only list of encoded snapshots for the given ids; one request covers many
    /// ids.
    /// </summary>
    Task<IReadOnlyList<EncodedSnapshotDto>> TryGetEncodedSnapshotsAsync(IEnumerable<IdDto> ids, CancellationToken ct);
  }
}
