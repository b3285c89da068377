namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    /// <summary>
    /// The dialog that asks how a camera is mounted (its tilt orientation).
    /// </summary>
    public interface ISetOrientationDialogViewModel
    {
        bool IsCeilingSelected { get; set; }

        bool IsWallSelected { get; set; }

        bool IsDeskSelected { get; set; }
    }
}
