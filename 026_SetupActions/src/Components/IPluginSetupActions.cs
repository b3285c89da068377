/*
 * Declares the contract for uninstalling the plugins found in a folder.
 */
namespace SetupActions.Components;

public interface IPluginSetupActions
{
    Task<int> UninstallAsync(string installedPluginsFolderPath);
}
