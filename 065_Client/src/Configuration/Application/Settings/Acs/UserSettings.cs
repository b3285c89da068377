/*
 * Keeps per-server user settings in one static dictionary keyed by ServerId and shared by every
 * instance. LoadOrCreate fills an entry from a settings file, or with empty settings when the file
 * is absent or loads as null. GetUserSetting returns the stored entry. Save and SaveAndRemove
 * convert entries to UserSettingsXml through XmlDOConverter, call Save on them and drop them from
 * the dictionary. After Save, each server must be loaded again before its stored settings are
 * returned. Volumes, mute flags and expanded group ids are WPF dependency properties, so the UI
 * can bind to them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Windows;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Application.LogOn;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.Configuration.Application.Settings.Acs
{
    /// <summary>
    /// Extends objects that are used to express 'on the fly' application
    /// and client usage settings.
    /// </summary>
    public class UserSettings : AppSettingsBaseDO, IApplicationUserSettings
    {
        /// <summary>
        /// Registered without metadata, so each of these four properties reads null until a value
        /// is set; NullUserSettings and the converter supply the values.
        /// </summary>
        public static readonly DependencyProperty LiveViewVolumeProperty =
            DependencyProperty.Register("LiveViewVolume", typeof(SerializableDictionary<int?, double>), typeof(UserSettings));

        public static readonly DependencyProperty LiveViewIsMutedProperty =
            DependencyProperty.Register("LiveViewIsMuted", typeof(SerializableDictionary<int?, bool>), typeof(UserSettings));

        public static readonly DependencyProperty RecordingsVolumeProperty =
            DependencyProperty.Register("RecordingsVolume", typeof(SerializableDictionary<int?, double>), typeof(UserSettings));

        public static readonly DependencyProperty ExpandedViewGroupIdsProperty =
            DependencyProperty.Register("ExpandedViewGroupIds", typeof(IList<int>), typeof(UserSettings));

        /// <summary>
        /// Static, so all instances share the loaded settings: LoadOrCreate adds entries, Save
        /// clears every entry and SaveAndRemove removes one.
        /// </summary>
        [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "UserSettings already exits.")]
        private static readonly Dictionary<ServerId, UserSettings> userSettings = new Dictionary<ServerId, UserSettings>();

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int?, double> LiveViewVolume
        {
            get { return (SerializableDictionary<int?, double>)GetValue(LiveViewVolumeProperty); }
            set { SetValue(LiveViewVolumeProperty, value); }
        }

        public SerializableDictionary<int?, bool> LiveViewIsMuted
        {
            get { return (SerializableDictionary<int?, bool>)GetValue(LiveViewIsMutedProperty); }
            set { SetValue(LiveViewIsMutedProperty, value); }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int?, double> RecordingsVolume
        {
            get { return (SerializableDictionary<int?, double>)GetValue(RecordingsVolumeProperty); }
            set { SetValue(RecordingsVolumeProperty, value); }
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int, SmartSearchParameters> SmartSearchParameters { get; set; }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "Simplifies usage")]
        public SerializableDictionary<int, bool> SalvoBarVisibility { get; set; }

        public IList<int> ExpandedViewGroupIds
        {
            get { return (IList<int>)GetValue(ExpandedViewGroupIdsProperty); }
            set { SetValue(ExpandedViewGroupIdsProperty, value); }
        }

        public ExpandablesSettingsData ExpandablesSettings { get; set; }

        /// <summary>
        /// Builds a new, fully initialized but empty object on each read and never stores it, so
        /// any change made to it is lost.
        /// </summary>
        private static UserSettings NullUserSettings
        {
            get
            {
                return new UserSettings
                {
                    ExpandedViewGroupIds = new List<int>(),
                    LiveViewVolume = new SerializableDictionary<int?, double>(),
                    LiveViewIsMuted = new SerializableDictionary<int?, bool>(),
                    RecordingsVolume = new SerializableDictionary<int?, double>(),
                    SmartSearchParameters = new SerializableDictionary<int, SmartSearchParameters>(),
                    SalvoBarVisibility = new SerializableDictionary<int, bool>(),
                    ExpandablesSettings = new ExpandablesSettingsData()
                };
            }
        }

        /// <summary>
        /// Gets the user settings for serverId.
        /// </summary>
        public static UserSettings GetUserSetting(ServerId serverId)
        {
            // An unknown server gets empty settings instead of null; two calls for a server that
            // was never loaded return two different objects.
            if (userSettings.ContainsKey(serverId))
            {
                return userSettings[serverId];
            }

            return NullUserSettings;
        }

        /// <summary>
        /// Load settings from an existing filePath. If file does not exist new settings will be created.
        /// </summary>
        public void LoadOrCreate(ServerId serverId, string filePath)
        {
            // A server that is already loaded keeps its settings: the file is not read again, even
            // for another filePath, and the null check below is skipped.
            if (userSettings.ContainsKey(serverId))
            {
                Log.Debug("Settings already loaded for server");
                return;
            }

            if (filePath == null)
            {
                throw new ArgumentNullException("filePath");
            }

            if (!File.Exists(filePath))
            {
                Log.Info("UserSettings file for user does not exist, create new.");
                // The early return above means Add never meets a duplicate key here.
                userSettings.Add(serverId, CreateUserSettings(filePath));
            }
            else
            {
                var userSettingsXml = SharedSettingsMethods.LoadSettingsLoop<UserSettingsXml>(filePath);

                // A null load result is handled like a missing file, so the server still gets
                // empty settings tied to this filePath.
                var userSettingToCreate = userSettingsXml == null ? CreateUserSettings(filePath) : XmlDOConverter.ConvertToUserSettings(userSettingsXml);
                userSettings.Add(serverId, userSettingToCreate);
            }
        }

        public static void Save()
        {
            Log.Info("Save all user settings files");

            // Entries are converted and saved one at a time; if a Save throws, later entries are
            // not saved and the dictionary is not cleared.
            foreach (var userSetting in userSettings.Values)
            {
                var xml = XmlDOConverter.ConvertToUserSettingsXml(userSetting);
                xml.Save();
            }

            userSettings.Clear();
        }

        public void SaveAndRemove(ServerId serverId)
        {
            Log.Info("Save user settings file for server {0}", serverId);
            // An unknown server is ignored: nothing is saved and nothing is thrown.
            if (userSettings.ContainsKey(serverId))
            {
                var xml = XmlDOConverter.ConvertToUserSettingsXml(userSettings[serverId]);
                xml.Save();
                // Removed only after Save returns, so a failing save leaves the entry loaded.
                userSettings.Remove(serverId);
            }
        }

        /// <summary>
        /// Uses a new UserSettingsXml, so its constructor's empty collections and the converter's
        /// empty SalvoBar and expandables values become the defaults.
        /// </summary>
        private static UserSettings CreateUserSettings(string filePath)
        {
            var xml = new UserSettingsXml { FilePath = filePath };
            return XmlDOConverter.ConvertToUserSettings(xml);
        }
    }
}
