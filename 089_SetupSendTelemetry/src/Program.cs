/*
 * Sends installation telemetry. Main reads a log path, the product version text and a time from
 * its arguments and loads TelemetryData. It then polls until the MSI log file can be opened
 * exclusively, giving up after 30 minutes. If telemetry is allowed, it parses that log and creates
 * the static Telemetry instance, which must exist before any Event or Exception call. It then
 * sends one installation event built by TelemetryDataToDictionary and one fatal exception per
 * parsed error, and finally waits 20 seconds. Failures after loading are written to the file
 * logger and not rethrown.
 */
namespace Setup.SendTelemetry
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using CustomActions.Data;
    using Extensions;
    using Information;
    using Log;
    using Telemetry;
    using Wrappers;

    [RequiresUnreferencedCode("Deserialization using System.Text.Json can break when trimming.")]
    public static class Program
    {
        private static readonly TimeSpan SleepInMs = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan WaitForTelemetryToBeSent = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan TimeoutHowLongFileCanBeLocked = TimeSpan.FromMinutes(30);

        public static async Task Main(string[] args)
        {
            using CancellationTokenSource cts = new();

            // Ctrl+C cancels the token instead of ending the process, because Cancel is set to
            // true. Any pending delay then ends with an exception that the catch below logs.
            Console.CancelKeyPress += (sender, eventArgument) =>
            {
                cts.Cancel();
                eventArgument.Cancel = true;
            };

            // The arguments are positional and unchecked. With fewer than three, an
            // IndexOutOfRangeException is thrown here, before the try block; a malformed time
            // throws FormatException from the parse.
            FileLogger logger = new(args[0]);
            string productVersionText = args[1];
            // AdjustToUniversal converts a time that carries an offset to UTC. The value is later
            // passed in as the end time of the setup run.
            DateTime startTime = DateTime.Parse(args[2], null, DateTimeStyles.AdjustToUniversal);
            TelemetryData telemetryData = TelemetryInfo.LoadTelemetryInfo(logger);
            FileInfo fileInfo = new(telemetryData.LogFilePath);

            try
            {
                // The limit is set before polling, so the lock wait and both later Task.Delay
                // calls share the same 30 minutes.
                cts.CancelAfter(TimeoutHowLongFileCanBeLocked);

                bool fileLockTimeout;
                // The loop continues while the file is locked. A cancelled token makes
                // IsFileLocked return false with fileLockTimeout set, which ends the loop. If
                // cancellation lands during Task.Delay instead, its TaskCanceledException skips
                // the timeout message and reaches the catch.
                while (IsFileLocked(fileInfo, cts.Token, out fileLockTimeout))
                {
                    await Task.Delay(SleepInMs, cts.Token);
                }

                if (fileLockTimeout)
                {
                    logger.Log("Log file stayed locked too long, no telemetry is sent.");
                    return;
                }

                if (telemetryData.IsTelemetryAllowed)
                {
                    // The parser gets a factory and opens each path through a new
                    // StreamReaderWrapper.
                    MsiLogData msiLogData = MsiLogDataParser.ParserMsiLog(productVersionText, telemetryData, logger, filePath => new StreamReaderWrapper(filePath));

                    // The object itself is discarded; its constructor stores the static
                    // TelemetryInstance. The static Event and Exception calls below throw
                    // InvalidOperationException unless this line ran first.
                    _ = new Telemetry.Telemetry(new TelemetryContext(productVersionText, telemetryData.ExistingTelemetryUserId, telemetryData.ProductName, telemetryData.SetupVersion.ToString()));

                    // The startTime argument is used as the end time, and InstallationTypeRunning
                    // becomes the event name.
                    Telemetry.Telemetry.Event(TelemetryCategory.Installation, telemetryData.InstallationTypeRunning, TelemetryDataToDictionary(telemetryData, msiLogData, startTime));

                    foreach (MsiErrorData error in msiLogData.Errors)
                    {
                        Telemetry.Telemetry.Exception(TelemetryCategory.Installation, error.Action, CreateErrorEvent(error, telemetryData.ComputerName), true);
                    }

                    // This gives the client time to deliver after the flushes. Cancellation cuts
                    // the wait short by throwing into the catch.
                    await Task.Delay(WaitForTelemetryToBeSent, cts.Token);
                }
            }
            catch (Exception e)
            {
                // Logs the full exception text, including the stack trace; nothing is rethrown, so
                // Main completes normally.
                logger.Log("Error in SendTelemetry: " + Environment.NewLine + e);
            }
        }

        /// <summary>
        /// Builds the property map for one error; the four keys are distinct, so Add cannot
        /// collide. The T and Z in the format are literal text and the times are not converted, so
        /// the Z is accurate only if the parsed values are already UTC.
        /// </summary>
        private static Dictionary<TelemetryErrorProperty, string> CreateErrorEvent(MsiErrorData error, string computerName)
        {
            Dictionary<TelemetryErrorProperty, string> dict = new();
            dict.Add(TelemetryErrorProperty.Action, error.Action);
            dict.Add(TelemetryErrorProperty.StartDateTime, error.StartDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
            dict.Add(TelemetryErrorProperty.EndDateTime, error.StopDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
            dict.Add(TelemetryErrorProperty.ComputerName, computerName);

            return dict;
        }

        /// <summary>
        /// Tests for a lock by opening the file with FileShare.None, which fails with IOException
        /// while another handle is open. Every IOException counts as locked, including
        /// FileNotFoundException, so a missing log keeps polling until the timeout. Cancellation
        /// returns false with the out flag set. Other exceptions, such as
        /// UnauthorizedAccessException, propagate to Main's catch.
        /// </summary>
        private static bool IsFileLocked(FileInfo file, CancellationToken cancellationToken, out bool fileLockTimeout)
        {
            fileLockTimeout = false;
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                using FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
                stream.Close();
            }
            catch (OperationCanceledException)
            {
                fileLockTimeout = true;
                return false;
            }
            catch (IOException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Flattens TelemetryData and the parse results into string properties, with booleans
        /// written as "True" or "False". Elapsed time is endDateTime minus StartTime: a start of
        /// 10:00:00 and an end of 10:05:30 give "00:05:30". IsSilentInstallation is "False" only
        /// when UILevel is 5, so 2 gives "True". InstallationResult maps ExitCode 0, 3010 or 1641
        /// to Completed and -1 to Unknown; anything else, such as 1603, becomes Aborted.
        /// </summary>
        private static IDictionary<TelemetryProperty, string> TelemetryDataToDictionary(TelemetryData telemetryData, MsiLogData msiLogData, DateTime endDateTime)
        {
            TimeSpan totalElapsedTime = endDateTime.Subtract(telemetryData.StartTime);

            Dictionary<TelemetryProperty, string> dict = new()
            {
                { TelemetryProperty.OperatingSystem, Environment.OSVersion.ToString() },
                { TelemetryProperty.NetVersion, NetLookup.GetNetVersion() },
                { TelemetryProperty.SetupStartDateTime, telemetryData.StartTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) },
                { TelemetryProperty.SetupEndDateTime, endDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) },
                { TelemetryProperty.TotalElapsedTime, totalElapsedTime.ToString() },
                { TelemetryProperty.CurrentVersion, telemetryData.SetupVersion.ToString() },
                { TelemetryProperty.IsAcsClientRunning, telemetryData.IsAcsClientRunning.ToString() },
                { TelemetryProperty.IsAcsServiceRunning, telemetryData.IsAcsServiceRunning.ToString() },
                { TelemetryProperty.ProductName, telemetryData.ProductName },
                { TelemetryProperty.ProductLanguage, telemetryData.ProductLanguage.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.SelectedLanguage, telemetryData.SelectedLanguage },
                { TelemetryProperty.ExitCode, msiLogData.ExitCode.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.SystemWideLanguageLcid, telemetryData.SystemWideLanguageLcid.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.UserLanguageLcid, telemetryData.UserLanguageLcid.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.SetupResultTypeMessage, MsiErrorMessages.GetErrorMessage(msiLogData.ExitCode) },
                { TelemetryProperty.IsSilentInstallation, (telemetryData.UILevel != 5).ToString() },
                { TelemetryProperty.InstallationType, telemetryData.InstallerType },
                { TelemetryProperty.InstallationMode, telemetryData.InstallationTypeRunning },
                { TelemetryProperty.IsUpgrade, telemetryData.IsUpgrade.ToString() },
                { TelemetryProperty.IsMultiClient, telemetryData.IsMultiClient.ToString() },
                { TelemetryProperty.InstallPath, telemetryData.InstallPath },
                { TelemetryProperty.LogonUserName, telemetryData.LogonUserName },
                { TelemetryProperty.UILevel, telemetryData.UILevel.ToString(CultureInfo.InvariantCulture) },
                { TelemetryProperty.InstallationResult, msiLogData.ExitCode switch { 0 or 3010 or 1641 => TelemetryResultType.Completed.ToString(), -1 => TelemetryResultType.Unknown.ToString(), _ => TelemetryResultType.Aborted.ToString() } },
            };

            // A null or empty computer name is left out instead of being sent blank.
            if (!string.IsNullOrEmpty(telemetryData.ComputerName))
            {
                dict.Add(TelemetryProperty.ComputerName, telemetryData.ComputerName);
            }

            // For upgrades PreviousVersion must be non-null, since calling ToString on null throws
            // NullReferenceException.
            if (telemetryData.IsUpgrade)
            {
                // Both this block and the installation block set FreeSpaceInMB; the indexer keeps
                // a single entry for an upgrade with mode "Installation".
                dict.Add(TelemetryProperty.PreviousVersion, telemetryData.PreviousVersion.ToString());
                dict[TelemetryProperty.FreeSpaceInMB] = GetTotalFreeSpace(Path.GetPathRoot(telemetryData.InstallPath)).ToString(CultureInfo.InvariantCulture);
            }

            // The match ignores case, so a mode of "installation" also adds the consent and option
            // flags.
            if (string.Equals(telemetryData.InstallationTypeRunning, "Installation", StringComparison.OrdinalIgnoreCase))
            {
                dict.Add(TelemetryProperty.IsDesktopShortcutSelected, telemetryData.IsDesktopShortcutSelected.ToString());
                dict.Add(TelemetryProperty.IsFirewallExceptionsAllowed, telemetryData.IsFirewallExceptionsAllowed.ToString());
                dict.Add(TelemetryProperty.IsDisableTlsAllowed, telemetryData.IsDisableTlsAllowed.ToString());
                dict.Add(TelemetryProperty.IsTelemetryAllowed, telemetryData.IsTelemetryAllowed.ToString());
                dict[TelemetryProperty.FreeSpaceInMB] = GetTotalFreeSpace(Path.GetPathRoot(telemetryData.InstallPath)).ToString(CultureInfo.InvariantCulture);
            }

            return dict;
        }

        /// <summary>
        /// Finds the ready drive whose Name exactly equals the given root; for example, GetPathRoot
        /// of C:\Program Files\App gives C:\. No match, a null root or a drive that is not ready
        /// gives -1. Convert.ToInt32 throws OverflowException for values outside the int range.
        /// </summary>
        private static int GetTotalFreeSpace(string driveLetter)
        {
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                if (info.IsReady && info.Name == driveLetter)
                {
                    return Convert.ToInt32(info.TotalFreeSpace.ConvertBytesToMegabytes());
                }
            }

            return -1;
        }
    }
}
