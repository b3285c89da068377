/*
 * Turns one INSTALL request line into a process run and a reply line. HandleRequest parses the
 * semicolon-separated fields, optionally checks the file's signature while holding the file open,
 * and rewrites MSI requests into an msiexec call. It then hands off to RunProcess, which waits for
 * the process to exit and reports its exit code. Any non-fatal exception becomes an ERROR reply
 * instead of propagating, so the pipe server always has a line to send back.
 */
namespace ClientService.Private
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;

    internal static class InstallHandler
    {
        private const string MsiExec = "msiexec";

        /// <summary>
        /// shouldVerifyFile is true for requests from the pipe, and false when the client process
        /// runs a request itself after checking the signature beforehand.
        /// </summary>
        internal static string HandleRequest(string request, bool shouldVerifyFile)
        {
            try
            {
                EventLogWriter.Info("Handling request");

                if (!MessageCodes.IsCodeType(request, MessageCodes.InstallRequest))
                {
                    return MessageCodes.ErrorResponse + "Unknown request " + request;
                }

                // Fields are path;arguments;isMsi;useUac, so no field may contain a semicolon, and
                // anything after the fourth field is ignored. Example: 'INSTALL: C:\a\s.msi;/i
                // "{0}" /qn;True' gives isMsi true and useUac false.
                var parts = MessageCodes.ParseData(request, MessageCodes.InstallRequest).Split(';');
                var filePath = parts.Length > 0 ? parts[0] : string.Empty;
                var arguments = parts.Length > 1 ? parts[1] : string.Empty;
#pragma warning disable CA1806 // Do not ignore method results
                // Missing or unparsable flags default to false; bool.TryParse accepts true or
                // false in any letter case.
                var isMsi = parts.Length > 2 && bool.TryParse(parts[2], out bool parsedIsMsi) ? parsedIsMsi : false;
                var useUac = parts.Length > 3 && bool.TryParse(parts[3], out bool parsedUseUac) ? parsedUseUac : false;
#pragma warning restore CA1806 // Do not ignore method results

                // When verifying, the stream stays open until the process has exited and shares
                // only reads, so opens for writing fail between the signature check and the run;
                // with verification off, no handle is taken.
                using (var verifiedFile = shouldVerifyFile ? new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read) : null)
                {
                    if (shouldVerifyFile && !FileSignature.IsValidSignature(filePath))
                    {
                        return MessageCodes.ErrorSignatureResponse + "Signature failed to be verified " + filePath;
                    }

                    if (isMsi)
                    {
                        // When verifying, an MSI request must pass the verified path through a {0}
                        // placeholder, so that msiexec installs the file that was checked and not
                        // some other path named only in the arguments.
                        if (shouldVerifyFile && arguments.IndexOf("{0}", StringComparison.Ordinal) < 0)
                        {
                            return MessageCodes.ErrorSignatureResponse + "Install arguments do not reference " + filePath;
                        }

                        // Example: arguments '/i "{0}" /qn' with path C:\a\s.msi become '/i
                        // "C:\a\s.msi" /qn', and msiexec is run in place of the file.
                        arguments = string.Format(CultureInfo.InvariantCulture, arguments, filePath);
                        filePath = MsiExec;
                    }

                    return RunProcess(filePath, arguments, useUac);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return MessageCodes.ErrorResponse + e.Message;
            }
        }

        /// <summary>
        /// Blocks until the installer exits and replies with EXITCODE: followed by the code, for
        /// example 'EXITCODE: 1603', or with ERROR: and the exception message if the process could
        /// not be started.
        /// </summary>
        private static string RunProcess(string setupPath, string arguments, bool useUac)
        {
            try
            {
                EventLogWriter.Debug("Install path: " + setupPath);
                EventLogWriter.Debug("Install args: " + arguments);
                EventLogWriter.Debug("Install useUac: " + useUac);

                using (var process = StartProcess(setupPath, arguments, useUac))
                {
                    EventLogWriter.Info("ACS-Installer started");
                    process.WaitForExit();

                    var exitCode = process.ExitCode;

                    if (exitCode == 0)
                    {
                        EventLogWriter.Info("ACS-Installer closed successfully");
                    }
                    else
                    {
                        EventLogWriter.Warn("ACS-Installer closed with fail code: " + exitCode);
                    }

                    return MessageCodes.ExitCodeResponse + exitCode;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return MessageCodes.ErrorResponse + e.Message;
            }
        }

        private static Process StartProcess(string setupPath, string arguments, bool useUac)
        {
            var startInfo = new ProcessStartInfo(setupPath, arguments);
            // The runas verb needs shell execution; this is the path that may raise a UAC
            // elevation prompt.
            if (useUac)
            {
                startInfo.UseShellExecute = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                startInfo.Verb = "runas";
            }

            var process = Process.Start(startInfo);
            // Process.Start can return null without throwing; turning that into an exception lets
            // RunProcess report it as an ERROR reply.
            if (process == null)
            {
                throw new ArgumentException("ACS-Installer failed to start " + setupPath);
            }

            return process;
        }
    }
}
