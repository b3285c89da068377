using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.Components.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.Components
{
    /// <summary>
    /// Contract for plugin management.
    /// </summary>
    [ServiceContract]
    public interface IPluginFacade
    {
        /// <summary>
        /// Get installed plugins.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <returns>A list of installed plugins.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetPluginsResponseDto> GetPluginsAsync(CancellationToken ct);

        /// <summary>
        /// Get plugin runtime statuses. If no plugin identifiers are provided, all plugin statuses are returned.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginIds">A list of unique plugin identifiers.</param>
        /// <returns>A list of plugin runtime statuses.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetPluginStatusesResponseDto> GetPluginStatusesAsync(IReadOnlyList<string> pluginIds, CancellationToken ct);

        /// <summary>
        /// Installs a plugin.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="filePath">Absolute path to the plugin installation file.</param>
        /// <returns>Installed plugin.</returns>
        [HttpPost]
        Task<PluginDto> InstallPluginAsync(string filePath, CancellationToken ct);

        /// <summary>
        /// Updates an already installed plugin with a new version.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginId">Plugin identifier. Returned by <see cref="InstallPluginAsync"/>.</param>
        /// <param name="filePath">Absolute path to the plugin installation file.
        /// Can be <see langword="null"/> if update should be done without a new plugin build.</param>
        /// <returns>Installed plugin.</returns>
        [HttpPost]
        Task<PluginDto> UpdatePluginAsync(string pluginId, string filePath, CancellationToken ct);

        /// <summary>
        /// Uninstalls a plugin. This operation is idempotent, i.e. if plugin is not installed, calling this function will be no-op.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginId">Plugin identifier. Returned by <see cref="InstallPluginAsync"/>.</param>
        [HttpPost]
        Task UninstallPluginAsync(string pluginId, CancellationToken ct);

        /// <summary>
        /// Starts the plugin. This operation is idempotent, i.e. if plugin is already running/starting, calling this function will be no-op.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginId">Plugin identifier. Returned by <see cref="InstallPluginAsync"/>.</param>
        [HttpPost]
        Task StartPluginAsync(string pluginId, CancellationToken ct);

        /// <summary>
        /// Stops the plugin. This operation is idempotent, i.e. if plugin is not running/starting, calling this function will be no-op.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="pluginId">Plugin identifier. Returned by <see cref="InstallPluginAsync"/>.</param>
        [HttpPost]
        Task StopPluginAsync(string pluginId, CancellationToken ct);

        /// <summary>
        /// Wait for the ACS ComponentFramework core system to have started.
        /// </summary>
        /// <remarks>
        /// Only active plugins will be able to register new handlers. Which means server might need to wait
        /// for handlers to register after the core system is considered initialized.
        /// Use IPluginStatusNotifier callback GrantedPermissionsChanged to identify when permissions are updated.
        /// </remarks>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        [HttpGet]
        [HttpPost]
        Task WaitOnComponentFrameworkStartedAsync(CancellationToken ct);
    }
}
