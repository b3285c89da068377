/*
 * Contract for uninstalling plugins installed under a given folder.
 */
using System.Threading.Tasks;

namespace SetupActions.Plugins
{
    public interface IPluginSetupActions
    {
        Task<int> UninstallAsync(string installedPluginsFolderPath);
    }
}
