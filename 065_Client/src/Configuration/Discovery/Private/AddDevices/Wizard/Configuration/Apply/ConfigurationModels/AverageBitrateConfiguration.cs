/*
 * Holds whether average bitrate is on and its maximum storage space value.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class AverageBitrateConfiguration
{
    public bool IsEnabled { get; set; }

    public int MaxStorageSpace { get; set; }
}
