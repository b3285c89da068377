/*
 * Carries a camera count as a single integer, set once at construction.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.CameraList.Dtos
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
