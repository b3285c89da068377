/*
 * Plain holder for the three camera values that RestoreConfigurationService saves and writes back.
 */
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import.Restore
{
    class StoredCameraValues
    {
        public string Name { get; set; }
        public RecordingType RecordingType { get; set; }
        public string RetentionTime { get; set; }
    }
}
