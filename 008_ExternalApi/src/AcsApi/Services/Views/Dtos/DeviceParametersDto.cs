/*
 * Parameters of a device view: a device id and a name.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class DeviceParametersDto
    {
        public string DeviceId { get; set; }
        public string Name { get; set; }
    }
}
