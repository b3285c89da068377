using System;

namespace Client.Common.Settings.Private
{
    /// <summary>
    /// Error handler for settings exceptions.
    /// </summary>
    internal interface ISettingsErrorHandler
    {
        /// <summary>
        /// Handles and settings related exceptions, such as file IO or XML exceptions.
        /// </summary>
        /// <param name="e">The exception.</param>
        /// <param name="retry">After handling the exception should the method be retried.</param>
        bool Handle(Exception e, out bool retry);
    }
}
