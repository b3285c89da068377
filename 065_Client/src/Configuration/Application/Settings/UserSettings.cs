/*
 * Keeps one settings object per server in a process-wide static dictionary, which LoadOrCreate
 * fills and GetUserSetting reads. LoadOrCreate reads the XML file if it exists, or starts fresh
 * when the file is absent or reading it throws an IOException. XmlDOConverter turns the XML form
 * into this DependencyObject and back. Save writes every loaded entry, while SaveAndRemove writes
 * one entry and drops it, so a later LoadOrCreate for that server reads the file again.
 */
namespace Client.Configuration.Application.Settings
{
    using System.Collections.Generic;
    using System.IO;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;

    /// <summary>
    /// User settings for a user.
    /// One file for each user - but do not know when the load should happen so it is a global - registere per server.
    /// Have to wait for a succesful login before we know if we have a unique user (otherwise hijack would result in odd behaviour)
    /// </summary>
    public class UserSettings : System.Windows.DependencyObject
    {
        public static readonly System.Windows.DependencyProperty FilePathProperty =
            System.Windows.DependencyProperty.Register("FilePath", typeof(string), typeof(UserSettings));

        /// <summary>
        /// Holds at most one entry per server; an entry stays until SaveAndRemove is called for
        /// that server.
        /// </summary>
        private static readonly Dictionary<ServerId, UserSettings> userSettings = new Dictionary<ServerId, UserSettings>();

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }

            set { SetValue(FilePathProperty, value); }
        }

        /// <summary>
        /// Builds a new empty object on every access, so changes made to it are never stored or
        /// saved.
        /// </summary>
        private static UserSettings NullUserSettings
        {
            get { return new UserSettings(); }
        }

        public static UserSettings GetUserSetting(ServerId serverId)
        {
            if (userSettings.ContainsKey(serverId))
            {
                return userSettings[serverId];
            }

            return NullUserSettings;
        }

        public static void LoadOrCreate(string filePath, ServerId serverId)
        {
            // An already loaded server returns before the null check, so a null path is accepted
            // in that case.
            if (userSettings.ContainsKey(serverId))
            {
                Log.Debug("Settings already loaded for server");
                return;
            }

            if (filePath == null)
            {
                throw new System.ArgumentNullException("filePath");
            }

            // A missing file is not an error: a new object carrying the path is stored, so a later
            // save has a path to write to.
            if (!File.Exists(filePath))
            {
                Log.Info("UserSettings file for user does not exist, create new.");
                var createNewUserSettings = new UserSettingsXml();
                createNewUserSettings.FilePath = filePath;
                userSettings.Add(serverId, XmlDOConverter.ConvertToUserSettings(createNewUserSettings));
                return;
            }

            try
            {
                Log.Debug("Loading user settings from file: {0}", filePath);
                var loadedUserSettings = AppSettingsBase.Load<UserSettingsXml>(filePath);
                userSettings.Add(serverId, XmlDOConverter.ConvertToUserSettings(loadedUserSettings));
            }
            catch (IOException e)
            {
                Log.Error("IOException while reading user settings file - create new. {0}", e);
                var createNewUserSettings = new UserSettingsXml();
                createNewUserSettings.FilePath = filePath;
                userSettings.Add(serverId, XmlDOConverter.ConvertToUserSettings(createNewUserSettings));
            }
        }

        public static void Save()
        {
            Log.Info("Save user settings file");

            // Each loaded entry is converted to a fresh XML object and saved, and every entry
            // stays in the dictionary.
            foreach (UserSettings us in userSettings.Values)
            {
                var usSaveXml = XmlDOConverter.ConvertToUserSettingsXml(us);
                usSaveXml.Save();
            }
        }

        public static void SaveAndRemove(ServerId serverId)
        {
            Log.Info("Save user settings file for server {0}", serverId);
            // An unknown server is ignored, and nothing is written.
            if (userSettings.ContainsKey(serverId))
            {
                var saveUserSettingsXml = XmlDOConverter.ConvertToUserSettingsXml(userSettings[serverId]);
                saveUserSettingsXml.Save();

                userSettings.Remove(serverId);
            }
        }
    }
}
