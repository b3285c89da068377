namespace Client.Configuration.Storage.Management.Private;

using WindowsClientApi.Common;
using System.Threading.Tasks;

/// <summary>
/// Collects non-indexed files on the disk with the given id.
/// </summary>
public interface INonIndexedFilesService
{
    Task CollectNonIndexedFilesAsync(IdDto diskId);
}
