/*
 * View of a camera queued for install. The display name is editable, while the model, address,
 * serial, tooltip, drive name and nullable retention time are read-only.
 */
using Client.Configuration.Devices.AddEditDevices.Wizard;
namespace Client.Configuration.Cameras.SetupWizard.Private
{
    using System;
    using Common.Cameras;

    public interface ICameraToInstallViewModel
    {
        CameraDisplayName CameraName { get; set; }

        string Model { get; }

        DisplayAddress CameraIpAddress { get; }

        string CameraSerialNumber { get; }

        string ToolTip { get; }

        TimeSpan? DaysToKeepRecordings { get; }

        string DriveName { get; }
    }
}
