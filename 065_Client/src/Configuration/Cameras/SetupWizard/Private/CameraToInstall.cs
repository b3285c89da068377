/*
 * Mutable record that pairs a discovered camera with its target recording disk and an optional
 * retention period.
 */
using Client.Discovery;
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    public class CameraToInstall
    {
        public CameraToInstall(DiscoveredCamera camera, DriveInfoData partition,
            TimeSpan? daysToKeep)
        {
            Camera = camera;
            Disk = partition;
            DaysToKeep = daysToKeep;
        }

        public DiscoveredCamera Camera { get; set; }

        public DriveInfoData Disk { get; set; }

        public TimeSpan? DaysToKeep { get; set; }
    }
}
