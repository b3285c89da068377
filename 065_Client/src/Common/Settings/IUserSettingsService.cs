using System.Collections.Generic;

namespace Client.Common.Settings
{
    /// <summary>
    /// The settings of the Windows user who runs the client (SettingsKey.User), kept while the client runs.
    /// </summary>
    public interface IUserSettingsService
    {
        void Start();

        /// <summary>
        /// Saves the user's settings.
        /// </summary>
        void Stop();

        /// <summary>
        /// Several servers are being logged on to at once, with these user names (null for the current user).
        /// </summary>
        void OnAddingMultipleServers(IEnumerable<string> userNames);

        /// <summary>
        /// The log-on begun by OnAddingMultipleServers has ended; the user's settings are saved.
        /// </summary>
        void OnAddingMultipleServersFinished();
    }
}
