using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using WindowsClientApi.Common.IpcRemoteFacades.Acs;
using WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup;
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

        [Fact]
        public void ServiceStart_UnderMonosServiceHost_StartsTheServer_AndStopsItOnTerm()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }

            var log = RunAsService(Path.Combine(Path.GetTempPath(), "acs-service-" + Guid.NewGuid().ToString("N")), () => { });

            Assert.Contains("Preparing to run in Service mode", log);
            Assert.Contains("Server stopped", log);
        }

        [Fact]
        public void BackupOverIpc_CopiesEachDatabase_KeyedByLowerCaseFileName_AndAMissingDatabaseFailsAsRemotingException()
        {
            if (Type.GetType("Mono.Runtime") == null)
            {
                return;
            }

            var data = Path.Combine(Path.GetTempPath(), "acs-service-" + Guid.NewGuid().ToString("N"));
            RunAsService(data, () =>
            {
                // customDataPath moves the databases to <data>/<company>/<product> Server (054's locations).
                var program = Assembly.LoadFrom(ServiceExe);
                var databases = Path.Combine(data, program.GetCustomAttribute<AssemblyCompanyAttribute>().Company, program.GetCustomAttribute<AssemblyProductAttribute>().Product + " Server");
                Directory.CreateDirectory(databases);
                File.WriteAllText(Path.Combine(databases, "ACS.FDB"), "main");
                File.WriteAllText(Path.Combine(databases, "LICENSE.FDB"), "licence");
                if (ChannelServices.GetChannel("AcsServiceTests") == null)
                {
                    ChannelServices.RegisterChannel(new IpcClientChannel("AcsServiceTests", new BinaryClientFormatterSinkProvider()), false);
                }

                var facade = (IDatabaseBackupFacade)Activator.GetObject(typeof(IDatabaseBackupFacade), new AcsServerIpcInterfaces().BackupInterface);

                var backups = facade.BackupDatabases();

                // The upgrade checker takes the key ending in "license.fdb" (ordinal).
                Assert.Equal(new[] { "acs.fdb", "license.fdb" }, new System.Collections.Generic.SortedSet<string>(backups.Keys));
                Assert.Equal("licence", File.ReadAllText(backups["license.fdb"]));
                Assert.Equal("main", File.ReadAllText(backups["acs.fdb"]));

                File.Delete(Path.Combine(databases, "ACS.FDB"));
                var failure = Assert.Throws<RemotingException>(() => facade.BackupDatabases());
                Assert.Contains("ACS.FDB", failure.Message);
            });
        }

        /// <summary>
        /// Starts the server under Mono's service host (its own path and options come before the program's path on
        /// the command line) with its data in the folder given, runs the action once it has started, stops it (TERM)
        /// and answers its log.
        /// </summary>
        private static string RunAsService(string data, Action whileRunning)
        {
            var lockFile = data + ".lock";
            var log = Path.Combine(data, "logs", "AcsService.log");
            try
            {
                var info = new ProcessStartInfo("mono-service", "-l:" + lockFile + " \"" + ServiceExe + "\" customDataPath=" + data + " redirectServerLogs=" + Path.Combine(data, "logs")) { UseShellExecute = false };
                info.EnvironmentVariables["MONO_IOMAP"] = "all";
                using (var host = Process.Start(info))
                {
                    host.WaitForExit(60000);
                }

                Assert.True(WaitFor(() => File.Exists(log) && ReadShared(log).Contains("Server started")), File.Exists(log) ? ReadShared(log) : "no log");
                try
                {
                    whileRunning();
                }
                finally
                {
                    Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit();
                }

                Assert.True(WaitFor(() => ReadShared(log).Contains("Server stopped")), ReadShared(log));
                return ReadShared(log);
            }
            finally
            {
                File.Delete(lockFile);
                if (Directory.Exists(data))
                {
                    Directory.Delete(data, true);
                }
            }
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 120; i++)
            {
                if (condition())
                {
                    return true;
                }

                System.Threading.Thread.Sleep(500);
            }

            return false;
        }

        private static string ReadShared(string path)
        {
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
