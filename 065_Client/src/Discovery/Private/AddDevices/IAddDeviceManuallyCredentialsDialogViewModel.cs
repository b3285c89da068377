namespace Client.Discovery.Private.AddDevices
{
    /// <summary>
    /// What callers use of <see cref="AddDeviceManuallyCredentialsDialogViewModel"/>.
    /// </summary>
    public interface IAddDeviceManuallyCredentialsDialogViewModel
    {
        string UserName { get; set; }

        string Password { get; set; }
    }
}
