/*
 * Uninstalls plugins by finding each component directory under a folder, parsing its metadata, and
 * running that component's uninstall command. Directories are processed concurrently. Command
 * failures for one plugin are sent to telemetry rather than stopping the others.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using CA.Core.Components;
using CA.Core.Telemetering;

namespace SetupActions.Plugins.Private
{
    internal class PluginSetupActions : IPluginSetupActions
    {
        private readonly IInstalledComponentEnumerator installedComponentEnumerator;
        private readonly IComponentMetadataParser componentMetadataParser;
        private readonly IComponentCommandExecutor componentCommandExecutor;

        public PluginSetupActions(IInstalledComponentEnumerator installedComponentEnumerator,
            IComponentMetadataParser componentMetadataParser,
            IComponentCommandExecutor componentCommandExecutor)
        {
            this.installedComponentEnumerator = installedComponentEnumerator;
            this.componentMetadataParser = componentMetadataParser;
            this.componentCommandExecutor = componentCommandExecutor;
        }

        public async Task<int> UninstallAsync(string installedPluginsFolderPath)
        {
            var componentDirectories = installedComponentEnumerator.GetComponentDirectories(installedPluginsFolderPath);

            // Starts every plugin's uninstall at once and waits for all of them; an exception
            // other than ComponentCommandException faults the returned task.
            await Task.WhenAll(componentDirectories.Select(UninstallPluginAsync));

            return 0;
        }

        private async Task UninstallPluginAsync(DirectoryInfo pluginDirectory)
        {
            var metadata = componentMetadataParser.ParseMetadata(pluginDirectory);

            // A directory whose metadata parses to null is skipped without any logging.
            if (metadata == null)
            {
                return;
            }

            // Builds this plugin's command set from its metadata and full directory path; only the
            // Uninstall command is run.
            var commands = ComponentCommandsConverter.ToComponentCommands(metadata.Commands, pluginDirectory.FullName);

            try
            {
                // Passes CancellationToken.None, so the uninstall cannot be cancelled from here.
                await componentCommandExecutor.ExecuteCommandAsync(commands.Uninstall, metadata.ToComponentContext(), CancellationToken.None);
            }
            catch (ComponentCommandException ex)
            {
                Telemetry.Exception(TelemetryCategory.PluginManager, ex);
            }
        }
    }
}
