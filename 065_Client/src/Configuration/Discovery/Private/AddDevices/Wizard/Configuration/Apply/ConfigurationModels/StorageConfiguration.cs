/*
 * Holds an optional recording retention time for storage settings.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class StorageConfiguration
{
    public TimeSpan? RetentionTime { get; set; }
}
