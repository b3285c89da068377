/*
 * Immutable wrapper for the camera count returned by GetNumberOfCamerasAsync. The count is not
 * range-checked.
 */
namespace ExternalApi.PrirorioApi.Video.CameraList.Dtos
{
    public class NumberOfCamerasDto
    {
        public NumberOfCamerasDto(int numberOfCameras)
        {
            NumberOfCameras = numberOfCameras;
        }

        public int NumberOfCameras { get; }
    }
}
