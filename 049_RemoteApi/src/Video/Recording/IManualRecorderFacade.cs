/*
 * Service contract that starts or stops recording on several cameras of one server in one call,
 * each camera named by its database id.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.Recording
{
  [ServiceContract]
  public interface IManualRecorderFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task StartMultipleAsync(ServerIdDto serverIdDto, IList<int> cameraDatabaseIdList);

    /// <remarks>For internal use only.</remarks>
    Task StopMultipleAsync(ServerIdDto serverIdDto, IList<int> cameraDatabaseIdList);
  }
}
