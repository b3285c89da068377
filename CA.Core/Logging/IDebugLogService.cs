namespace CA.Core.Logging
{
    using System.Threading.Tasks;

    /// <summary>
    /// Switches a program's debug log between verbose and the standard settings.
    /// </summary>
    public interface IDebugLogService
    {
        void EnableVerboseLogs();

        void RevertToOriginalSettings();

        /// <summary>
        /// Turns verbose logging on at start when the user's settings ask for it.
        /// </summary>
        Task EnableVerboseIfConfiguredAsync();

        /// <summary>
        /// True when a custom log configuration file is in use; the settings are then left as the file has them.
        /// </summary>
        bool IsUsingCustomFile();
    }
}
