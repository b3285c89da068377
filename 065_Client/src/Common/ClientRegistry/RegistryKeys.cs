/*
 * Names of registry values for the client theme and the firmware API address and token.
 */
namespace Client.Common.ClientRegistry
{
    public static class RegistryKeys
    {
        public static string ThemeKeyName => "TelvonexTheme";
        public static string FirmwareApiRootAddress => "FirmwareApiRootUrl";
        public static string FirmwareApiAccessToken => "FirmwareApiAccessToken";
    }
}
