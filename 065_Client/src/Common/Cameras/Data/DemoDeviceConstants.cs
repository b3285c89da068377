/*
 * Fixed MAC address text used for demo devices in displays and DTOs.
 */
namespace Client.Common.Cameras.Data
{
    public static class DemoDeviceConstants
    {
        public static string MacAddress => "ACSVIRTUALDEVICE";
    }
}
