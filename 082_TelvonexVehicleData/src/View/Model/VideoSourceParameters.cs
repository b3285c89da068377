/*
 * Immutable pair of camera identifier and name, set once through the constructor.
 */
namespace Telvonex.Vehicle.Data.View.Model;

public class VideoSourceParameters
{
    public VideoSourceParameters(string cameraId, string name)
    {
        this.CameraId = cameraId;
        this.Name = name;
    }

    public string CameraId { get; }
    public string Name { get; }
}
