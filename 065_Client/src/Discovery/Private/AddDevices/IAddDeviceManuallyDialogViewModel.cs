namespace Client.Discovery.Private.AddDevices
{
    /// <summary>
    /// What callers use of <see cref="AddDeviceManuallyDialogViewModel"/>.
    /// </summary>
    internal interface IAddDeviceManuallyDialogViewModel
    {
        string DeviceAddress { get; set; }
    }
}
