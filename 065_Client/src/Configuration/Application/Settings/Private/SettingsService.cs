/*
 * Reads and writes settings objects derived from SettingsBase<T> as XML files at their FilePath.
 * Save stamps the current version, serializes with the runtime type and logs IO or access errors
 * instead of throwing them. LoadOrCreate reads an existing file through a retry loop, upgrading
 * unversioned or older data. It falls back to fresh, initialized settings when the file is absent
 * or the read returns null. An access-denied read is retried three times, two seconds apart,
 * before a Yes/No message box asks the user whether to keep trying; answering No rethrows the
 * exception.
 */
using Client.Common.Settings;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Properties;
using JetBrains.Annotations;

namespace Client.Configuration.Application.Settings.Private
{
    [SingleInstance]
    internal class SettingsService : ISettingsService
    {
        private readonly IViewService viewService;

        public SettingsService(IViewService viewService)
        {
            this.viewService = viewService;
        }

        public void Save<T>(SettingsBase<T> settings) where T : new()
        {
            Parameter.RequiresNotNull(settings, nameof(settings));
            Parameter.RequiresNotNull(settings.FilePath, nameof(settings) + "." + nameof(settings.FilePath));
            Log.Info("Saving settings file {0}", settings.FilePath);
            // SaveStarting runs before the file is opened, so it has already run even when opening
            // or writing then fails.
            settings.SaveStarting();

            try
            {
                // FileMode.Create creates the file or truncates an existing one, so the old
                // contents are gone once this line succeeds.
                using (var fs = File.Open(settings.FilePath, FileMode.Create))
                {
                    // The version written here is what Load later compares against CurrentVersion
                    // to decide whether an upgrade is needed.
                    settings.Version = settings.CurrentVersion;
                    // GetType gives the runtime type, so members of the concrete settings class
                    // are serialized rather than only those of the base.
                    var serializer = new XmlSerializer(settings.GetType());
                    serializer.Serialize(fs, settings);
                }
                Log.Info("Settings file {0} stored", settings.FilePath);
            }
            catch (IOException e)
            {
                Log.Error("Could not store settings file {0}", e);
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("Could not store settings file {0}", e);
            }
        }

        public T LoadOrCreate<T>(string path)
            where T : SettingsBase<T>, new()
        {
            Parameter.RequiresNotNull(path, nameof(path));

            if (File.Exists(path))
            {
                // it is important not to lock the file when it is opened, otherwise other clients on the
                // same machine could not read the settings. For example a Client and its Editor
                var loadSettings = LoadSettingsLoop<T>(path);


                // The loop returns null after an IOException, and fresh settings replace it; those
                // are not written to disk here, only returned.
                return loadSettings ?? CreateNewSettings<T>(path);
            }

            Log.Info("Setting file not found, creating a new one: {0}", path);
            return CreateNewSettings<T>(path);
        }
       

        /// <summary>
        /// Returns null on IOException. Access-denied failures on attempts 0, 1 and 2 each sleep
        /// 2000 ms, so about six seconds pass before the first prompt. After Yes, attempt stays at
        /// 3, so every further failure prompts again without waiting.
        /// </summary>
        [CanBeNull]
        public T LoadSettingsLoop<T>(string path)
            where T : SettingsBase<T>, new()
        {
            var result = MessageBoxResult.Yes;
            var attempt = 0;
            while (result == MessageBoxResult.Yes)
            {
                try
                {
                    return Load<T>(path);
                }
                catch (IOException e)
                {
                    Log.Error("IOException while reading client settings file - creating new {0}", e);
                    return default(T);
                }
                catch (UnauthorizedAccessException e)
                {
                    Log.Error("UnauthorizedAccessException while reading client settings file {0}", e);
                    if (attempt < 3)
                    {
                        Log.Info("Loading attempt: " + attempt);
                        attempt++;
                        Thread.Sleep(2000);
                        continue;
                    }
                    result = DisplayRetryMessage(path);
                    if (result == MessageBoxResult.No)
                    {
                        Log.Info("ControlEvent - Button No clicked");
                        throw;
                    }
                    Log.Info("ControlEvent - Button Yes clicked");
                }
            }
            // Reached only if the dialog returns something other than Yes or No, which ends the
            // loop without a result.
            return default(T);
        }

        private static T CreateNewSettings<T>(string path)
            where T : SettingsBase<T>, new()
        {
            // The new object gets its path and Initialize, but nothing is saved until a caller
            // passes it to Save.
            var settings = new T {FilePath = path};
            settings.Initialize();
            return settings;
        }

        private static T Load<T>(string path)
            where T : SettingsBase<T>, new()
        {
            // File.OpenRead asks only for read access and shares reading, so other processes can
            // read the file at the same time.
            using (var fs = File.OpenRead(path))
            {
                var serializer = new XmlSerializer(typeof(T));
                var settings = (T) serializer.Deserialize(fs);
                // The path passed in overrides any FilePath value that came from the XML.
                settings.FilePath = path;

                // if version has not been read OR the read version is older than our, make an upgrade
                if (settings.Version == null || settings.Version < settings.CurrentVersion)
                {
                    // Upgrade is given the old version, which may be null, before Version is
                    // overwritten; swapping these two lines would hand it the current version
                    // instead.
                    settings.Upgrade(settings.Version);
                    settings.Version = settings.CurrentVersion;
                }

                // LoadCompleted runs after any upgrade, so it sees data in the current format.
                settings.LoadCompleted();

                return settings;
            }
        }

        private MessageBoxResult DisplayRetryMessage(string filePath)
        {
            // The path is Regex-escaped before formatting and the whole text is unescaped
            // afterward, so backslashes in the path survive while escape sequences such as \n in
            // the resource text become real characters.
            var unescapedFilePath = Regex.Unescape(string.Format(CultureInfo.CurrentCulture,
                Resources.Xml_Load_UnauthorizedAccessExceptionMessage,
                Regex.Escape(filePath)));

            // Yes is the default button, so confirming the dialog leads to another load attempt.
            return viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow ,unescapedFilePath,
                Resources.Xml_Load_UnauthorizedAccessExceptionTitle, MessageBoxButton.YesNo,
                MessageBoxImage.Hand, MessageBoxResult.Yes);
        }
    }
}
