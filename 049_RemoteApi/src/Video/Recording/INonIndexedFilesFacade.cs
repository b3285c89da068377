/*
 * Declares one call that creates a job to collect the files on a disk that are not indexed, and
 * returns a handle to that job.
 */
using WindowsClientApi.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Recording
{
    [ServiceContract]
    public interface INonIndexedFilesFacade
    {
        [OperationContract]
        Task<CollectNonIndexedFilesHandleDto> CreateCollectNonIndexedFilesJobAsync(IdDto diskId);
    }
}
