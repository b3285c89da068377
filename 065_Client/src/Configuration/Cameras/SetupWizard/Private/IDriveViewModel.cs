using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// A selectable drive; the two meter widths are layout sizes worked out from the drive sizes.
    /// </summary>
    public interface IDriveViewModel : ISelectable
    {
        string DriveName { get; }

        int InstalledCameras { get; set; }

        string FreeDriveSpaceText { get; }

        double DriveSize { get; }

        double UsedDriveSpace { get; }

        bool IsAvailableSizeBelowMinimum { get; }

        bool IsAccountSizeBelowMinimum { get; }

        /// <summary>
        /// Gets the width of the drive size meter.
        /// This is the meter that shows the size of the disk that is available for settings.
        /// </summary>
        double DriveSizeMeterWidth { get; }

        /// <summary>
        /// Gets the width of the used drive size meter.
        /// This is the meter that shows how much of the allowed disk size that is used.
        /// </summary>
        double UsedDriveSizeMeterWidth { get; }

        /// <summary>
        /// Gets the drive info data.
        /// </summary>
        DriveInfoData DriveInfoData { get; }

        /// <summary>
        /// Recomputes the meter width against driveSize, which lets every drive be scaled to one
        /// reference size.
        /// </summary>
        void UpdateDriveSizeMeterWidth(double driveSize);
    }
}
