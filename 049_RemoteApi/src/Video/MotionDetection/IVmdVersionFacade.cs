using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.MotionDetection
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IVmdVersionFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<VmdVersionConfigurationDto> GetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId);

    /// <remarks>For internal use only.</remarks>
    Task SetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId, VmdVersionConfigurationDto vmdVersionConfigurationDto);
  
    /// <summary>
    /// The VMD version active on the camera and the highest one it supports.
    /// </summary>
    Task<VmdVersionResultDto> GetCurrentAndHighestSupportedVmdVersionAsync(ServerIdDto serverIdDto, int? cameraId);
}
}
