using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Metadata
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IMetadataSmartSearchFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task SearchAsync(ServerIdDto serverIdDto, SmartSearchCriteriaDto smartSearchCriteriaDto, IRemoteResults<MetadataSmartSearchPartialResultDto> remotePartialResult, IRemoteResults<MetadataSmartSearchProgressResultDto> remoteProgress, CancellationToken ct);
  }
}
