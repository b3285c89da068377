using RemoteApi.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RemoteApi.Video.Recording
{
    /// <summary>
    /// The operation takes no cancellation token.
    /// </summary>
    [ServiceContract]
    public interface INonIndexedFilesFacade
    {
        [OperationContract]
        Task<CollectNonIndexedFilesHandleDto> CreateCollectNonIndexedFilesJobAsync(IdDto diskId);
    }
}
