/*
 * Contract for working with a camera's features. GetDeviceFeaturesAsync fetches the feature tree
 * for a locale, and TriggerDeviceFeatureAsync sends one FeatureDto back and returns the device's
 * reply.
 */
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.DeviceFeatureControl
{
    [ServiceContract]
    public interface IDeviceFeatureFacade
    {
        Task<FeatureGroupDto> GetDeviceFeaturesAsync(ServerIdDto serverId, int cameraId, string locale, CancellationToken ct);

        Task<FeatureResponseDto> TriggerDeviceFeatureAsync(ServerIdDto serverId, int cameraId, FeatureDto triggeredFeature, CancellationToken ct);
    }
}
