/*
 * Loads settings files of any AppSettingsBase type, retrying when access is denied.
 * LoadSettingsLoop calls AppSettingsBase.Load, waits and retries silently a few times, then asks
 * the user through DisplayRetryMessage whether to keep trying; Yes loops again and No rethrows to
 * the caller. Other IO failures give up at once and return the type's default, which is null for
 * these reference types.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

using Client.Properties;

#pragma warning disable 1591

namespace Client.Configuration.Application.Settings
{
    /// <summary>
    /// Helper methods for loading settings.
    /// </summary>
    public static class SharedSettingsMethods
    {
        /// <summary>
        /// Displays a retry message that asks the user if the program should
        /// retry loading a particular file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static MessageBoxResult DisplayRetryMessage(string filePath)
        {
            // The path is regex-escaped before formatting and the whole message unescaped after,
            // so escape sequences such as \n in the resource text become real characters while the
            // path's own backslashes come back unchanged: C:\data becomes C:\\data, then C:\data
            // again.
            string escapedText = String.Format(CultureInfo.CurrentCulture, Resources.Xml_Load_UnauthorizedAccessExceptionMessage, Regex.Escape(filePath));
            string unescapedText = Regex.Unescape(escapedText);

            IViewService viewService = ServiceLocator.Get<IViewService>();

            return viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow, 
                unescapedText, 
                Resources.Xml_Load_UnauthorizedAccessExceptionTitle,
                MessageBoxButton.YesNo, 
                MessageBoxImage.Error, 
                MessageBoxResult.Yes);
        }

        /// <summary>
        /// Loads a settings file in a loop, with retries for a few times.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static T LoadSettingsLoop<T>(string filePath) where T : AppSettingsBase
        {
            MessageBoxResult result = MessageBoxResult.Yes;
            // With three silent attempts, failures one to three each wait two seconds and the
            // fourth shows the dialog; the counter is never reset, so every failure after a Yes
            // shows the dialog again without waiting.
            int numberOfAttempts = 3;
            int attemptCounter = 0;

            while (result == MessageBoxResult.Yes)
            {
                try
                {
                    //Try to read settings
                    return AppSettingsBase.Load<T>(filePath);
                }
                catch (IOException exception)
                {
                    //IOException. Some other IO exception.
                    Log.Error("IOException while reading client settings file - creating new {0}", exception);
                    // For other IO errors no retry is made and the caller gets null.
                    return default(T);
                }
                catch (UnauthorizedAccessException exception)
                {
                    Log.Error("UnauthorizedAccessException while reading client settings" +
                              " file {0}", exception);

                    if (attemptCounter < numberOfAttempts)
                    {
                        Log.Info("Loading attempt: " + attemptCounter);

                        ++attemptCounter;
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        result = DisplayRetryMessage(filePath);

                        if (result == MessageBoxResult.No)
                        {
                            Log.Info("ControlEvent - Button No clicked");
                            // Rethrows the original UnauthorizedAccessException with its stack
                            // trace intact.
                            throw;
                        }
                        Log.Info("ControlEvent - Button Yes clicked");
                    }
                }
            }
            // Reached only if the message box returns something other than Yes or No.
            return default(T);            
        }
    }
}
