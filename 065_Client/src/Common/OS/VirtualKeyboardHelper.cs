using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using Telvonex.Core.Logging;

namespace Client.Common.OS
{
    /// <summary>
    /// Helper class that tries to show the virtual on-screen keyboard.
    /// </summary>
    internal static class VirtualKeyboardHelper
    {
        /// <summary>
        /// Search order: osk.exe in System and then SystemX86, then TabTip in the common program
        /// files folders. The first existing file wins.
        /// </summary>
        private static readonly List<string> VirtualKeyboardPaths = new List<string>
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), OskExecutablePath),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.SystemX86), OskExecutablePath),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), TabTipExecutablePath),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFilesX86), TabTipExecutablePath)
        };

        private const string OskExecutablePath = "osk.exe";
        private const string OskProcessName = "osk";
        private const string TabTipExecutablePath = @"Microsoft Shared\Ink\TabTip.exe";

        private const string KeyboardQuery = "Select * from Win32_Keyboard";
        private const string StatusProperty = "Status";
        private const string StatusOk = "OK";

        /// <summary>
        /// <para>If <paramref name="force"/> is <see langword="false"/>;
        /// tries to show the virtual keyboard 
        /// if no virtual keyboard window is open and
        /// no physical keyboard has been detected.</para>
        /// 
        /// <para>If <paramref name="force"/> is <see langword="true"/>;
        /// always tries to show the virtual keyboard.</para>
        /// </summary>
        /// <param name="force"> Whether or not to always try to show the virtual keyboard. </param>
        /// <returns> <see langword="true"/> if the keyboard was shown or did not need to be shown, <see langword="false"/> otherwise. </returns>
        public static bool TryShowVirtualKeyboard(bool force)
        {
            if (!force)
            {
                // A running osk process counts as visible. A running TabTip does not.
                if (IsVirtualKeyboardVisible())
                {
                    Log.Debug("Virtual keyboard already open, cancelling.");
                    return true;
                }

                // When detection fails, DetectKeyboard reports a keyboard, so the virtual keyboard
                // is not shown automatically.
                if (DetectKeyboard())
                {
                    Log.Debug("Physical keyboard detected, cancelling.");
                    return true;
                }
            }

            // If none of the paths exist, falls back to "osk" and lets Process.Start resolve it
            // through the search path.
            var oskProgramPath = VirtualKeyboardPaths.FirstOrDefault(File.Exists) ?? OskProcessName;
            try
            {
                Process.Start(oskProgramPath);
                Log.Debug("Launched virtual keyboard");
                return true;
            }
            catch (Exception e)
            {
                Log.Warn($"Failed to launch virtual keyboard ({oskProgramPath})\n({e})");
            }

            return false;
        }

        private static bool IsVirtualKeyboardVisible()
        {
            // Checks by process name only, so a minimized or hidden osk still counts as open.
            return Process.GetProcessesByName(OskProcessName).Length > 0;
        }

        /// <summary>
        /// True if any Win32_Keyboard device reports Status "OK", compared case-insensitively.
        /// Returns false when there are no devices.
        /// </summary>
        private static bool DetectKeyboard()
        {
            try
            {
                var searcher = new ManagementObjectSearcher(KeyboardQuery);
                foreach (var queryObject in searcher.Get())
                {
                    var statusObject = queryObject.GetPropertyValue(StatusProperty);
                    if (statusObject?.ToString().ToUpperInvariant() == StatusOk)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                // Failure is read as a present keyboard, so an unreliable WMI never pops up the
                // on-screen keyboard.
                Log.Warn($"Failed to probe system for keyboard devices, assuming one exists\n{e}");
                return true;
            }

            return false;
        }
    }
}
