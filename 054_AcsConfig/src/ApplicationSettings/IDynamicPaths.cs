/*
 * Abstracts the three roots that AcsLocations builds on; DynamicPaths supplies them at runtime.
 */
namespace AcsConfig.ApplicationSettings
{
    public interface IDynamicPaths
    {
        string InstallationPath { get; }

        string ApplicationAssemblyPath { get; }

        string ApplicationDataPath { get; }
    }
}
