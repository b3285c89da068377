using ExternalApi.AcsApi.VideoSourceHandling.CameraCore.Dtos;

namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains information about what camera permissions to update for the given user.
    /// </summary>
    public class UpdateCameraPermissionDto
    { 
        /// <summary>
        /// Initializes a new instance of <see cref="UpdateCameraPermissionDto"/>.
        /// </summary>
        /// <param name="cameraId">The camera to change permission on.</param>
        /// <param name="hasAccess">Determine if the user should have access.</param>
        public UpdateCameraPermissionDto(CameraIdDto cameraId, bool? hasAccess)
        {
            // A null hasAccess presumably leaves access unchanged, since the value is nullable.
            CameraId = cameraId;
            HasAccess = hasAccess;
        }
        
        /// <summary>
        /// Gets the camera id.
        /// </summary>
        public CameraIdDto CameraId { get; }

        /// <summary>
        /// Gets a value indicating if the user has access to the camera.
        /// </summary>
        public bool? HasAccess { get; }
    }
}
