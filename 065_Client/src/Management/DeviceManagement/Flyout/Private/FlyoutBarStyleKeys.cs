using Telvonex.Core.CompilerServices;

namespace Client.Management.DeviceManagement.Flyout.Private
{
    /// <summary>
    /// Resource keys for the FlyoutBar brushes; the strings must match the keys defined in the
    /// theme resources.
    /// </summary>
    [RegistrationVisibility(RegistrationVisibility.Public)]
    public static class FlyoutBarStyleKeys
    {
        /// <summary>
        /// Gets the key to retrieve the background brush for the FlyoutBar
        /// </summary>
        public static string BackgroundBrush => "FlyoutBarBackgroundBrush";

        /// <summary>
        /// Gets the key to retrieve the border brush for the FlyoutBar
        /// </summary>
        public static string BorderBrush => "FlyoutBarBorderBrush";
    }
}
