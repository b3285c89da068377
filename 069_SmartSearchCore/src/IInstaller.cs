namespace SmartSearchCore
{
    /// <summary>
    /// Installs program files, program data and the service.
    /// </summary>
    public interface IInstaller
    {
        /// <summary>
        /// Install service.
        /// </summary>
        /// <returns>0 on success.</returns>
        int Install();
    }
}
