using System.Collections.Generic;

namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains information about the user's permissions for cameras.
    /// </summary>
    public class UserCameraPermissionsDto
    {
        /// <summary>
        /// One page of camera permissions; the list is held by reference.
        /// </summary>
        public UserCameraPermissionsDto(IList<CameraPermissionsDto> cameraPermissions, bool containsLastResult)
        {
            CameraPermissions = cameraPermissions;
            ContainsLastResult = containsLastResult;
        }

        /// <summary>
        /// Gets the list of camera permissions.
        /// </summary>
        public IList<CameraPermissionsDto> CameraPermissions { get; }

        /// <summary>
        /// Indicates whether or not the results contain the ending of the paginated list.
        /// Check this flag to end any pagination scheduled. 
        /// </summary>
        public bool ContainsLastResult { get; }
    }
}
