/*
 * Wraps a single camera count as an int, with no range check.
 */
namespace ExternalApi.AcsApi.Video.CameraList.Dtos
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
