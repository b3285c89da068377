namespace Client.Discovery.Private.AddDevices
{
    /// <summary>
    /// What callers use of <see cref="SetOrientationDialogViewModel"/>.
    /// </summary>
    internal interface ISetOrientationDialogViewModel
    {
        bool IsCeilingSelected { get; set; }

        bool IsWallSelected { get; set; }
    }
}
