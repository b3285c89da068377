/*
 * Declares the calls for a camera's legacy motion detection settings and live motion values; the
 * settings calls take a nullable cameraId.
 */
using WindowsClientApi.Common.ServerManagement;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.MotionDetection.LegacyVmd
{
    [ServiceContract]
    public interface IVmd1ConfigurationFacade
    {
        Task<Vmd1ConfigurationDto> GetConfigurationAsync(ServerIdDto serverIdDto, int? cameraId, CancellationToken ct);
        Task SetConfigurationAsync(ServerIdDto serverIdDto, Vmd1ConfigurationDto vmd1ConfigurationDto, int? cameraId, CancellationToken ct);

        /// <summary>
        /// Opens a handle for the region given by x, y, width and height with the tuning values;
        /// GetMotionValueAsync and CloseMotionHandleAsync both need this Guid, so it must be
        /// obtained first.
        /// </summary>
        Task<Guid> GetMotionHandleAsync(ServerIdDto serverIdDto, int cameraId, int x, int y, int width, int height, int sensitivity, int history, int size, CancellationToken ct);
        Task<int> GetMotionValueAsync(ServerIdDto serverIdDto, Guid handle, CancellationToken ct);
        Task CloseMotionHandleAsync(ServerIdDto serverIdDto, Guid handle, CancellationToken ct);
    }
}
