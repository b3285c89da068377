/*
 * Typed device identifier that inherits IdDto's case-insensitive equality and its ordinal ordering
 * unchanged.
 */
namespace ExternalApi.AcsApi.DeviceHandling.Devices.Dtos
{
    public class DeviceIdDto : IdDto
    {
        public DeviceIdDto(string id) : base(id)
        {
        }
    }
}
