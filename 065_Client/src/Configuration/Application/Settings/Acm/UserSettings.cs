/*
 * Keeps one UserSettings object per server in a static dictionary that every instance of the class
 * shares. LoadOrCreate fills an entry once per server. It reads the XML file at the given path, or
 * falls back to an XML object holding only that path when the file is absent or loading returns
 * null. Save converts every cached entry to its XML form and saves it. SaveAndRemove does this for
 * one entry and then drops it, so a later LoadOrCreate for that server reads the file again.
 * GetUserSetting returns the cached entry, or a new instance that is not stored.
 */
namespace Client.Configuration.Application.Settings.Acm
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using Client.Application.LogOn;

    public class UserSettings : AppSettingsBaseDO, IApplicationUserSettings
    {
        /// <summary>
        /// Static, so entries are shared across instances. A server has at most one entry because
        /// LoadOrCreate skips keys that are already present.
        /// </summary>
        [SuppressMessage(
            "StyleCop.CSharp.NamingRules", 
            "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", 
            Justification = "UserSettings already exits.")]
        private static readonly Dictionary<ServerId, UserSettings> userSettings =
            new Dictionary<ServerId, UserSettings>();

        public void LoadOrCreate(ServerId serverId, string filePath)
        {
            Parameter.RequiresNotNullOrWhiteSpace(filePath);

            // A second call for the same server returns here and keeps the cached settings, even
            // if filePath differs from the first call.
            if (userSettings.ContainsKey(serverId))
            {
                Log.Debug("Settings already loaded for server {0}", serverId);
                return;
            }

            if (!File.Exists(filePath))
            {
                Log.Info("UserSettings file for {0} does not exist, create new", serverId);
                userSettings.Add(serverId, CreateUserSettings(filePath));
                return;
            }

            // A null result falls back to fresh settings bound to the same path, so a failed read
            // still adds an entry and later saves go to filePath.
            var userSettingsXml = SharedSettingsMethods.LoadSettingsLoop<UserSettingsXml>(filePath);
            UserSettings loadedUserSettings = userSettingsXml != null ? XmlDOConverter.ToUserSettings(userSettingsXml) : CreateUserSettings(filePath);
            userSettings.Add(serverId, loadedUserSettings);
        }

        #region Static Methods

        /// <summary>
        /// Save all user settings which are currently loaded.
        /// </summary>
        public static void Save()
        {
            Log.Info("Save user settings file");

            foreach (var userSetting in userSettings.Values)
            {
                XmlDOConverter.ToUserSettingsXml(userSetting).Save();
            }
        }

        public void SaveAndRemove(ServerId serverId)
        {
            Log.Info("Save user settings file for server {0}", serverId);

            if (userSettings.ContainsKey(serverId))
            {
                var userSettingsXml = XmlDOConverter.ToUserSettingsXml(userSettings[serverId]);
                userSettingsXml.Save();
                userSettings.Remove(serverId);
            }
        }

        public static UserSettings GetUserSetting(ServerId serverId)
        {
            if (userSettings.ContainsKey(serverId))
            {
                return userSettings[serverId];
            }

            // The fallback instance is not added to the dictionary, so Save never writes it and
            // edits to it are lost.
            return new UserSettings();
        }

        private static UserSettings CreateUserSettings(string filePath)
        {
            // The initializer sets only FilePath, so the converted result carries the target path
            // for a later save.
            return XmlDOConverter.ToUserSettings(new UserSettingsXml() { FilePath = filePath });
        }

        #endregion Static Methods
    }
}
