namespace SystemReport.Private.Utilities
{
    /// <summary>
    /// Services interface
    /// </summary>
    public interface IServices
    {
        /// <summary>
        /// Determines whether the given service is running.
        /// </summary>
        /// <param name="serviceName">Name of the service we are looking for.</param>
        /// <returns>
        ///   <c>true</c> if the service is running; otherwise, <c>false</c>.
        /// </returns>
        bool IsServiceRunning(string serviceName);
    }
}
