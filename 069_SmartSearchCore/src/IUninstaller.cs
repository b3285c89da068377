namespace SmartSearchCore
{
    /// <summary>
    /// Removes the service and all plugin folders.
    /// </summary>
    public interface IUninstaller
    {
        /// <summary>
        /// Uninstall service.
        /// </summary>
        /// <returns>0 on success.</returns>
        int Uninstall();
    }
}
