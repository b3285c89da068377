/*
 * Component-wide constants: the component id, two application display names, a registry base path,
 * and the free-paging zone id.
 */
namespace Lannetor.Component.Shared;

public static class Constants
{
    public const string ComponentId = "telvonex_lannetor";
    public const string ApplicationName = "TELVONEX Audio Manager Pro";
    public const string PribeVoApplicationName = "PribeVo Pro";

    public const string RegistryBaseAddress = "Software\\Telvonex Communications\\PribeVo Server";

    public const string FreePagingZoneId = "zon_1_freepaging";
}
