namespace LogTranslation
{
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// Translation helper to translate values for log keys.
    /// </summary>
    public interface ILogKeyTranslator
    {
        /// <summary>
        /// Returns the logtext of an event log item
        /// </summary>
        /// <param name="key">The log key.</param>
        /// <param name="value">The value of log key.</param>
        /// <param name="description">The log item description.</param>
        /// <returns>True if translation exists.</returns>
        bool TryGetValue(LogKey key, string value, out string description);
    }
}
