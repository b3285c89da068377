/*
 * Parses an "INSTALL: " request into a setup path, arguments, an MSI flag and an elevation flag,
 * optionally checks the setup file's signature, then runs the installer and replies with a string.
 * HandleRequest parses and checks, RunProcess waits for the installer and reports "EXITCODE: n",
 * and StartProcess builds the start info; non-fatal exceptions come back as "ERROR: " replies
 * rather than being thrown.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace ClientService
{
    public static class InstallHandler
    {
        private const string MsiExec = "msiexec";

        public static string HandleRequest(string request, bool shouldVerifyFile)
        {
            try
            {
                EventLogWriter.Info("Handling request");

                if (!MessageCodes.IsCodeType(request, "INSTALL: "))
                {
                    return "ERROR: Unknown request " + request;
                }

                // Fields are separated by ';' in the order path;args;isMsi;useUac, e.g. "INSTALL:
                // C:\a.msi;/i \"{0}\" /qn;true;false".
                var parameters = MessageCodes.ParseData(request, "INSTALL: ").Split(';');
                var setupPath = parameters.Length > 0 ? parameters[0] : string.Empty;
                var arguments = parameters.Length > 1 ? parameters[1] : string.Empty;
                // A missing or unparsable flag such as "yes" makes TryParse fail, so the flag
                // defaults to false.
                bool isMsi = parameters.Length > 2 && bool.TryParse(parameters[2], out isMsi) ? isMsi : false;
                bool useUac = parameters.Length > 3 && bool.TryParse(parameters[3], out useUac) ? useUac : false;

                // FileShare.Read keeps others from writing the file while it stays open through
                // the check and the launch; with verification off the stream is null and using
                // skips disposal.
                using (var verifiedFile = shouldVerifyFile ? new FileStream(setupPath, FileMode.Open, FileAccess.Read, FileShare.Read) : null)
                {
                    if (shouldVerifyFile && !FileSignature.IsValidSignature(setupPath))
                    {
                        return "ERROR:  SIGNATURE: Signature failed to be verified " + setupPath;
                    }

                    if (isMsi)
                    {
                        // The verified path reaches msiexec only through the {0} placeholder, so
                        // requiring it ties the checked file to the command line.
                        if (shouldVerifyFile && arguments.IndexOf("{0}", StringComparison.Ordinal) < 0)
                        {
                            return "ERROR:  SIGNATURE: Install arguments do not reference " + setupPath;
                        }

                        // E.g. "/i \"{0}\" /qn" with C:\a.msi becomes /i "C:\a.msi" /qn, run by
                        // msiexec.
                        arguments = string.Format(CultureInfo.InvariantCulture, arguments, setupPath);
                        setupPath = MsiExec;
                    }

                    return RunProcess(setupPath, arguments, useUac);
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return "ERROR: " + e.Message;
            }
        }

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

                    // There is no timeout, so the reply waits for the whole install.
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

                    return "EXITCODE: " + exitCode;
                }
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                return "ERROR: " + e.Message;
            }
        }

        private static Process StartProcess(string setupPath, string arguments, bool useUac)
        {
            var processStartInfo = new ProcessStartInfo(setupPath, arguments);
            if (useUac)
            {
                // Verb "runas" only takes effect through shell execute, which asks Windows to
                // elevate.
                processStartInfo.UseShellExecute = true;
                processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                processStartInfo.Verb = "runas";
            }

            var process = Process.Start(processStartInfo);

            // A null result becomes an exception that RunProcess's catch turns into an "ERROR: "
            // reply.
            if (process == null)
            {
                throw new ArgumentException("ACS-Installer failed to start " + setupPath);
            }

            return process;
        }
    }
}
