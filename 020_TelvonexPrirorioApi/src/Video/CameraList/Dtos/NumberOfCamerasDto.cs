/*
 * Immutable count returned by GetNumberOfCamerasAsync, stored as given with no range check.
 */
namespace Telvonex.PrirorioApi.Video.CameraList.Dtos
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
