/*
 * Holds one camera identifier, given to the constructor and writable later.
 */
namespace Telvonex.Vehicle.Data.Common.Model;

public class CameraIdDto
{
    public CameraIdDto(string id)
    {
        this.Id = id;
    }

    public string Id { get; set; }
}
