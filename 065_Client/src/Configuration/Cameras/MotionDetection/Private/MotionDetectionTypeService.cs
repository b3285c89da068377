/*
 * Looks up the motion detection version of eligible cameras through one batched facade call and
 * returns the versions keyed by client camera id. If a non-fatal exception occurs, it is logged
 * and the method returns the entries added before the failure, which is an empty map when the
 * facade call itself fails.
 */
using WindowsClientApi.Video.MotionDetection;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.MotionDetection;

namespace Client.Configuration.Cameras.MotionDetection.Private;

internal class MotionDetectionTypeService : IMotionDetectionTypeService
{
    private readonly IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade;

    public MotionDetectionTypeService(IMotionDetectionConfigurationFacade motionDetectionConfigurationFacade)
    {
        this.motionDetectionConfigurationFacade = motionDetectionConfigurationFacade;
    }

    public async Task<Dictionary<CameraId, MotionDetectionVersionDto>> GetMotionDetectionTypesAsync(IReadOnlyList<CameraModel> cameraModels, CancellationToken ct)
    {
        Dictionary<CameraId, MotionDetectionVersionDto> motionDetectionTypes = [];

        try
        {
            // Only cameras with an id and motion detection capability are sent, so cameras without
            // either never appear in the result.
            var cameraIds = cameraModels.Where(m => m.Id.HasValue && m.Capabilities.HasMotionDetection)
                .Select(m => new CameraIdDto((Guid)m.ServerId, m.Id!.Value)).ToList();

            var dtos = await motionDetectionConfigurationFacade.GetMotionDetectionVersionAsync(cameraIds, ct);

            foreach ((CameraIdDto cameraIdDTO, MotionDetectionVersionDto version) in dtos)
            {
                CameraId cameraId = new(cameraIdDTO.CameraId, new(cameraIdDTO.ServerId));
                // Add throws on a duplicate camera id, and the catch below then turns the result
                // into a partial map.
                motionDetectionTypes.Add(cameraId, version);
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn("Unable to show motion detection version: {0}", ex);
        }

        return motionDetectionTypes;
    }
}
