namespace Client.Configuration.Application.Settings.DialogConfiguration
{
    /// <summary>
    /// Whether the columns of the device management list show before the user chooses, registered with their dialog
    /// settings beside <see cref="DefaultColumnWidths"/>; the user's own choice is kept over them. Every column starts
    /// shown.
    /// </summary>
    public static class DefaultColumnIsVisible
    {
        public static readonly bool CameraManagementCameraNames = true;

        public static readonly bool CameraManagementStatus = true;

        public static readonly bool CameraManagementMacAddress = true;

        public static readonly bool CameraManagementAddress = true;

        public static readonly bool CameraManagementHostName = true;

        public static readonly bool CameraManagementManufacturer = true;

        public static readonly bool CameraManagementModel = true;

        public static readonly bool CameraManagementFirmware = true;

        public static readonly bool CameraManagementDhcp = true;

        public static readonly bool CameraManagementHttpsStatus = true;

        public static readonly bool CameraManagementDot1XStatus = true;

        public static readonly bool CameraManagementServerName = true;

        public static readonly bool CameraManagementTags = true;

        public static readonly bool CameraManagementUpnpFriendlyName = true;

        public static readonly bool CameraManagementManuallyTrusted = true;
    }
}
