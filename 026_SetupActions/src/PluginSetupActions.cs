/*
 * Runs the uninstall command of every plugin found under the folder path given at construction.
 * UninstallAsync enumerates the plugin directories and starts one UninstallPluginAsync per
 * directory, then waits for them all together. Each of those parses the directory's metadata,
 * converts its commands relative to the directory's full path, and executes the uninstall command
 * with no cancellation.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Plugins;

namespace SetupActions
{
    internal class PluginSetupActions
    {
        private readonly IInstalledPluginEnumerator installedPluginEnumerator;

        private readonly IPluginMetadataParser pluginMetadataParser;

        private readonly IPluginCommandExecutor pluginCommandExecutor;

        private readonly string installedPluginsFolderPath;

        public PluginSetupActions(
            IInstalledPluginEnumerator installedPluginEnumerator, 
            IPluginMetadataParser pluginMetadataParser,
            IPluginCommandExecutor pluginCommandExecutor,
            string installedPluginsFolderPath)
        {
            this.installedPluginEnumerator = installedPluginEnumerator;
            this.pluginMetadataParser = pluginMetadataParser;
            this.pluginCommandExecutor = pluginCommandExecutor;
            this.installedPluginsFolderPath = installedPluginsFolderPath;
        }

        public async Task<int> UninstallAsync()
        {
            // All uninstall tasks start before any is awaited. If one faults, WhenAll rethrows
            // after the rest finish, so the 0 is returned only when none fault. An empty folder
            // yields 0 at once.
            await Task.WhenAll(installedPluginEnumerator.GetPluginDirectories(installedPluginsFolderPath).Select(UninstallPluginAsync));
            return 0;
        }

        private async Task UninstallPluginAsync(DirectoryInfo pluginDirectory)
        {
            PluginMetadata? pluginMetadata = pluginMetadataParser.ParseMetadata(pluginDirectory);
            // Directories whose metadata does not parse are skipped silently and do not count as
            // failures.
            if (pluginMetadata == null)
            {
                return;
            }

            PluginCommands pluginCommands = PluginCommandsConverter.ToPluginCommands(pluginMetadata.Commands, pluginDirectory.FullName);
            await pluginCommandExecutor.ExecuteCommandAsync(pluginCommands.Uninstall, CancellationToken.None);
        }
    }
}
