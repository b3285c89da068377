/*
 * Supplies the localized "same as server" label for date and time settings.
 */
using Client.Properties;

namespace Client.Management.DateTimeSettings
{
    internal class SameAsServerItem
    {
        public static string DisplayName => Resources.CameraManagement_DateTimeSettings_SameAsServer;
    }
}
