/*
 * Groups one recording profile setting each for continuous, motion detection and object detection
 * recording.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class RecordingMethodConfiguration
{
    public RecordingProfileConfiguration Continuous { get; set; }

    public RecordingProfileConfiguration MotionDetection { get; set; }

    public RecordingProfileConfiguration ObjectDetection { get; set; }
}
