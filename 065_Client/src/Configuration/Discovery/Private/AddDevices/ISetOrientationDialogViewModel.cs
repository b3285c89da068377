namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// The dialog that asks how a discovered camera is mounted (its tilt orientation).
    /// </summary>
    public interface ISetOrientationDialogViewModel
    {
        bool IsCeilingSelected { get; set; }

        bool IsWallSelected { get; set; }

        bool IsDeskSelected { get; set; }
    }
}
