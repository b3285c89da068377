/*
 * Carries a display name and description to be applied to a camera.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class CameraConfiguration
{
    public string DisplayName { get; set; }

    public string Description { get; set; }
}
