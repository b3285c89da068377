/*
 * Registers the client as the Windows handler for its URL protocol and relays a deep link to a
 * client that is already running. VerifyProtocolRegistered writes the protocol keys under
 * HKEY_CLASSES_ROOT so that the shell starts this executable with the link as its argument, and it
 * logs rather than throws on failure. TryRelayDeepLink looks for another process with the same
 * name and a main window, then sends it the first deep-link argument from this process's command
 * line through WM_COPYDATA. IsDeepLink is the prefix test that the cache's parser also relies on.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using CA.Core.RegistryAccess;
using Client.Application.DeepLinks.Private;
using Client.Common.OS;
using Microsoft.Win32;

using static Telvonex.Core.Logging.Log;

namespace Client.Application.DeepLinks
{
    public static class DeepLinkConfiguration
    {
        public static string Protocol => "obrebex";

        public static void VerifyProtocolRegistered()
        {
            try
            {
                VerifyProtocolRegisteredInternal();
            }
            catch (InvalidOperationException)
            {
            }
            catch (UnauthorizedAccessException e)
            {
                Warn($"Skipped verification, not authorized to access registry for the deep link protocol key-set. Exception: {e}");
            }
            catch (Exception e)
            {
                Warn($"Failed to verify registration of deep link protocol key-set. Exception: {e}");
            }
        }

        /// <summary>
        /// Returns true once a link has been sent to another instance, even if the send reports an
        /// error, which is only logged. Returns false when no other instance has a window, when the
        /// command line holds no deep link, or when a non-fatal exception occurs.
        /// </summary>
        public static bool TryRelayDeepLink()
        {
            try
            {
                var args = Environment.GetCommandLineArgs();
                var otherHandle = TryGetOtherInstanceHandle();

                if (otherHandle != IntPtr.Zero)
                {
                    var deepLink = args.FirstOrDefault(IsDeepLink);
                    if (string.IsNullOrEmpty(deepLink))
                    {
                        return false;
                    }

                    var copyData = new NativeMethods.CopyData
                    {
                        Type = IntPtr.Zero,
                        Size = (uint) (System.Text.Encoding.Unicode.GetBytes(deepLink).Length + 1),
                        Data = deepLink
                    };

                    // SendMessage blocks until the other window has processed WM_COPYDATA, so the
                    // copied string only has to stay valid for the duration of this call.
                    var returnValue = NativeMethods.SendMessage(otherHandle, NativeMethods.WM_COPYDATA, IntPtr.Zero, ref copyData);
                    if (returnValue != IntPtr.Zero)
                    {
                        var ex = new Win32Exception(Marshal.GetLastWin32Error());
                        Warn($"Failed to post deep link. Exception: {ex}");
                    }

                    Debug($"Sent deep link ({deepLink}) to other application at {otherHandle}");

                    return true;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Warn($"Failed to relay deep link. Exception: {e}");
            }

            return false;
        }

        public static bool IsDeepLink(string link)
        {
            // Case-insensitive prefix test on the protocol followed by "://"; a null or empty
            // string is never a deep link.
            return !string.IsNullOrEmpty(link) && link.StartsWith(Protocol + "://", StringComparison.InvariantCultureIgnoreCase);
        }

        private static void VerifyProtocolRegisteredInternal()
        {
            // The path is protocol\shell\open\command, and the key returned here receives the
            // launch command below.
            var lap = new []{Protocol, "shell", "open", "command" };
            using (var key = RegistryHelper.CreateRegistryKey(RegistryHive.ClassesRoot, DetermineRegistryView(), lap))
            {
                if (key != null)
                {
                    string[] protocolKeyPathLap = { Protocol };
                    using (RegistryKey protocolRegistryKey = RegistryHelper.OpenRegistryKey(RegistryHive.ClassesRoot, DetermineRegistryView(), protocolKeyPathLap, true))
                    {
                        // The empty "URL Protocol" value marks the key as a URL protocol handler
                        // for the Windows shell.
                        protocolRegistryKey.SetValue("URL Protocol", string.Empty);
                        protocolRegistryKey.SetValue(string.Empty, "Url:" + Protocol);
                        protocolRegistryKey.SetValue("UseOriginalUrlEncoding", 1, RegistryValueKind.DWord);
                    }

                    if (ClientProcess.TryGetExecutingProcessPath(out string path))
                    {
                        // The quoted %1 makes the shell pass the whole link as one command-line
                        // argument, which TryRelayDeepLink later finds in the argument list.
                        key.SetValue(string.Empty, "\"" + path + "\" \"%1\"");
                    }

                    Debug("Added registry key with deep link protocol key-set");
                }
            }
        }

        private static IntPtr TryGetOtherInstanceHandle()
        {
            var currentProcess = Process.GetCurrentProcess();
            // Compares process names with any ".vshost" part removed, excludes the current
            // process, and requires a main window handle to send to; the first match wins.
            var otherProcess = Process.GetProcesses()
                .FirstOrDefault(p => p.ProcessName.Replace(".vshost", string.Empty, StringComparison.Ordinal) == currentProcess.ProcessName.Replace(".vshost", string.Empty, StringComparison.Ordinal) && p.Id != currentProcess.Id && p.MainWindowHandle != IntPtr.Zero);
            
            return otherProcess?.MainWindowHandle ?? IntPtr.Zero;
        }

        private static RegistryView DetermineRegistryView()
        {
            // Picks the 64-bit registry view on a 64-bit OS and the 32-bit view otherwise.
            return !Environment.Is64BitOperatingSystem ? RegistryView.Registry32 : RegistryView.Registry64;
        }
    }
}
