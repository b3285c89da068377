/*
 * Disables each TLS cipher suite in InsecureCipherSuites, one at a time. For each suite it runs
 * the Disable-TlsCipherSuite PowerShell cmdlet in a hidden child process and captures its standard
 * error. A non-zero exit whose error output contains CipherSuiteAlreadyDisabledErrorCode counts as
 * success; any other non-zero exit or exception fails the action. Every outcome is written to the
 * installer log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using WixToolset.Dtf.WindowsInstaller;
using Setup.CustomActions.Extensions;

namespace Setup.CustomActions
{
    public static class CustomActionDisableCipherSuites
    {
        /// <summary>
        /// Each entry is placed verbatim inside a single-quoted PowerShell argument, so names must
        /// not contain a single quote.
        /// </summary>
        public static readonly IList<string> InsecureCipherSuites = new List<string>
        {
            "TLS_RSA_WITH_3DES_EDE_CBC_SHA"
        };

        /// <summary>
        /// Matched as a substring of the captured standard error text, not against the exit code.
        /// </summary>
        private const string CipherSuiteAlreadyDisabledErrorCode = "0xD0000225";
        /// <summary>
        /// Milliseconds passed to WaitForExit, so the wait is 10 seconds.
        /// </summary>
        private const int TimeOut = 10000;

        [CustomAction]
        public static ActionResult DisableInsecureCipherSuites(Session session)
        {
            foreach (var cipherSuite in InsecureCipherSuites)
            {
                session.Log($"{nameof(DisableInsecureCipherSuites)}: Disabling cipher suite: {cipherSuite}");

                var startInfo = new ProcessStartInfo
                {
                    FileName = "powershell.exe",
                    Arguments = $"-Command \"Disable-TlsCipherSuite -Name '{cipherSuite}'\"",
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true
                };

                try
                {
                    using var process = Process.Start(startInfo);

                    using var errorReader = process.StandardError;
                    // Standard error is read to its end before waiting, because a child blocked on
                    // a full error pipe would never exit; ReadToEnd returns only once the stream
                    // closes.
                    string errorOutput = errorReader.ReadToEnd();

                    // If the process is still running after this wait, reading ExitCode below
                    // throws InvalidOperationException instead of returning a value.
                    process.WaitForExit(TimeOut);

                    if (process.ExitCode != 0)
                    {
                        if (errorOutput.Contains(CipherSuiteAlreadyDisabledErrorCode))
                        {
                            session.Log($"{nameof(DisableInsecureCipherSuites)}: Cipher suite {cipherSuite} has already been disabled");
                            // The whole action ends here with Success, so no later entries in the
                            // list are attempted in this case.
                            return ActionResult.Success;
                        }

                        session.Log($"{nameof(DisableInsecureCipherSuites)}: Cipher suite {cipherSuite} could not be disabled because the process returned an error or timed out. Error output - {errorOutput}");
                        return ActionResult.Failure;
                    }
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    session.Log($"{nameof(DisableInsecureCipherSuites)}: An exception occured while disabling the cipher suite {cipherSuite}: {ex.Message}");
                    return ActionResult.Failure;
                }

                session.Log($"{nameof(DisableInsecureCipherSuites)}: Disabled cipher suite: {cipherSuite}");
            }

            // Reached only when every suite's process exited with code 0; an empty list also gives
            // Success.
            return ActionResult.Success;
        }
    }
}
