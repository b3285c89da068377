namespace Telvonex.Vehicle.Data.EventSubscription.Model;

public class DeviceIdDto
{
    public DeviceIdDto(string id)
    {
        this.Id = id;
    }

    public string Id { get; set; }
}
