namespace Client.Common.UI.Dialogs
{
    /// <summary>
    /// Which units the password warning dialog lists: cameras or other devices.
    /// </summary>
    public enum PasswordWarningDialogMode
    {
        Camera,
        Device
    }
}
