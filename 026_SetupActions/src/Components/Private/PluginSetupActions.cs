/*
 * Uninstalls every plugin found under a folder by running the uninstall command each plugin
 * declares. Directories from the enumerator are processed concurrently. Each one is parsed for
 * metadata, its commands are resolved against the directory path, and its uninstall command runs
 * with the context built from that metadata.
 */
using CA.Core.Components;
using CA.Core.Telemetering;

namespace SetupActions.Components.Private;

internal class PluginSetupActions : IPluginSetupActions
{
    private readonly IInstalledComponentEnumerator installedComponentEnumerator;
    private readonly IComponentMetadataParser componentMetadataParser;
    private readonly IComponentCommandExecutor componentCommandExecutor;

    public PluginSetupActions(
        IInstalledComponentEnumerator installedComponentEnumerator,
        IComponentMetadataParser componentMetadataParser,
        IComponentCommandExecutor componentCommandExecutor)
    {
        this.installedComponentEnumerator = installedComponentEnumerator;
        this.componentMetadataParser = componentMetadataParser;
        this.componentCommandExecutor = componentCommandExecutor;
    }

    public async Task<int> UninstallAsync(string installedPluginsFolderPath)
    {
        // All plugins are processed concurrently; an exception other than
        // ComponentCommandException faults the combined task and escapes from here.
        await Task.WhenAll(installedComponentEnumerator.GetComponentDirectories(installedPluginsFolderPath).Select(UninstallPluginAsync));

        return 0;
    }

    private async Task UninstallPluginAsync(DirectoryInfo pluginDirectory)
    {
        var metadata = componentMetadataParser.ParseMetadata(pluginDirectory);
        // Directories without parseable metadata are skipped silently.
        if (metadata is null)
        {
            return;
        }

        var commands = ComponentCommandsConverter.ToComponentCommands(metadata.Commands, pluginDirectory.FullName);
        try
        {
            await componentCommandExecutor.ExecuteCommandAsync(commands.Uninstall, metadata.ToComponentContext(), CancellationToken.None);
        }
        catch (ComponentCommandException e)
        {
            // Command failures are only recorded, so one failing plugin neither stops the others
            // nor changes the returned 0.
            Telemetry.Exception(TelemetryCategory.Setup, e);
        }
    }
}
