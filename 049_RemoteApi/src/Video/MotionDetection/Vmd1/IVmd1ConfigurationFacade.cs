using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.MotionDetection.Vmd1
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IVmd1ConfigurationFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task<Vmd1ConfigurationDto> GetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task SetConfigurationAsync(ServerIdDto serverIdDto, Vmd1ConfigurationDto vmd1ConfigurationDto, int? cameraId, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<Guid> GetMotionHandleAsync(ServerIdDto serverIdDto, int cameraId, int x, int y, int width, int height, int sensitivity, int history, int size, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task<int> GetMotionValueAsync(ServerIdDto serverIdDto, Guid handle, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task CloseMotionHandleAsync(ServerIdDto serverIdDto, Guid handle, CancellationToken ct);
  }
}
