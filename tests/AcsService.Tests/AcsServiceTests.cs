using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AcsService.Tests
{
    /// <summary>
    /// The server program as a user starts it: in its own process, in console mode.
    /// </summary>
    public class AcsServiceTests
    {
        private static readonly string ServiceExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AcsService.exe");

        private static (int ExitCode, string Output) Run(string stdin, params string[] args)
        {
            var isMono = Type.GetType("Mono.Runtime") != null;
            var arguments = string.Join(" ", args);
            var info = new ProcessStartInfo(isMono ? "mono" : ServiceExe, isMono ? "\"" + ServiceExe + "\" " + arguments : arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(stdin);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                Assert.True(process.WaitForExit(60000), "the server did not stop");
                return (process.ExitCode, output.Result + error.Result);
            }
        }

        [Fact]
        public void ConsoleStart_StartsTheServer_AndAKeyPressStopsIt_LoggingIntoTheRedirectedFolder()
        {
            var logs = Path.Combine(Path.GetTempPath(), "acs-logs-" + Guid.NewGuid().ToString("N"));
            try
            {
                var (exitCode, output) = Run("x", "startAsConsoleApp", "redirectServerLogs=" + logs);

                Assert.True(exitCode == 0, output);
                Assert.Contains("Starting server...", output);
                // The startup event reaches the console writer the program registered.
                Assert.Contains("Starting server components", output);
                Assert.Contains("Terminating server because a key was pressed", output);
                var log = File.ReadAllText(Path.Combine(logs, "AcsService.log"));
                Assert.Contains("Server started", log);
                Assert.Contains("Server stopped", log);
                // A scanned assembly that is not there is skipped, not fatal.
                Assert.Contains("Telvonex.BodyWorn.Swift not found", log);
            }
            finally
            {
                if (Directory.Exists(logs))
                {
                    Directory.Delete(logs, true);
                }
            }
        }

        [Fact]
        public void Help_PrintsTheUsage_WithoutStartingTheServer()
        {
            var (exitCode, output) = Run("", "startAsConsoleApp", "help");

            Assert.True(exitCode == 0, output);
            Assert.Contains("redirectServerLogs=<folder>", output);
            Assert.DoesNotContain("Starting server...", output);
        }

        [Fact]
        public void UnknownOption_StopsBeforeTheStart()
        {
            var (exitCode, output) = Run("", "startAsConsoleApp", "noSuchOption");

            Assert.NotEqual(0, exitCode);
            Assert.Contains("Unknown option 'noSuchOption'", output);
            Assert.DoesNotContain("Starting server...", output);
        }
    }
}
