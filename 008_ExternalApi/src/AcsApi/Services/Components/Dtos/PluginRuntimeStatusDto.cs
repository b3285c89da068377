namespace ExternalApi.AcsApi.Services.Components.Dtos
{
    /// <summary>
    /// Runtime status of a plugin.
    /// </summary>
    public enum PluginRuntimeStatusDto
    {
        /// <summary>Status is unknown.</summary>
        Unknown,
        /// <summary>Plugin is being installed.</summary>
        Installing,
        /// <summary>Plugin is installed.</summary>
        Installed,
        /// <summary>Plugin is being updated.</summary>
        Updating,
        /// <summary>Plugin is being uninstalled.</summary>
        Uninstalling,
        /// <summary>Plugin is uninstalled.</summary>
        Uninstalled,
        /// <summary>Plugin is starting.</summary>
        Starting,
        /// <summary>Plugin is running.</summary>
        Running,
        /// <summary>Plugin is stopping.</summary>
        Stopping,
        /// <summary>Plugin is corrupted.</summary>
        Corrupted
    }
}
