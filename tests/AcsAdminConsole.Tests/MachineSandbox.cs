using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace AcsAdminConsole.Tests
{
    /// <summary>
    /// A folder of its own for one test: Mono's machine registry (MONO_REGISTRY_PATH), the IPC sockets (TMPDIR) and
    /// the server's data; the programs run in their own processes with it, as an administrator would run them.
    /// </summary>
    internal sealed class MachineSandbox : IDisposable
    {
        public const string ServerKey = @"SOFTWARE\Vanta Systems\VANTA Camera Station Pro Server";

        private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        private Process server;

        public MachineSandbox()
        {
            Root = Path.Combine(Path.GetTempPath(), "acs-admin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Root, "tmp"));
        }

        public string Root { get; }

        public string DataPath => Path.Combine(Root, "data");

        /// <summary>Where the server keeps its database files for the data path given.</summary>
        public string ServerDatabasesPath => Path.Combine(DataPath, "Vanta Systems", "VANTA Camera Station Pro Server");

        public (int ExitCode, string Output, string Error) RunConsole(params string[] args)
        {
            var info = MonoStart("mono", "\"" + Path.Combine(BaseDirectory, "AcsAdminConsole.exe") + "\" " + string.Join(" ", args));
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("AcsAdminConsole did not end");
                }

                return (process.ExitCode, output.Result, error.Result);
            }
        }

        /// <summary>
        /// 003 in console mode on a pseudo-terminal (it waits for a key there); returns once its IPC channel is open.
        /// </summary>
        public void StartServer()
        {
            var logs = Path.Combine(Root, "logs");
            var command = "stty cols 200 rows 50; mono " + Quote(Path.Combine(BaseDirectory, "AcsService.exe")) +
                          " startAsConsoleApp customDataPath=" + Quote(DataPath) + " redirectServerLogs=" + Quote(logs);
            var info = MonoStart("script", "-qfc \"" + command + "\" /dev/null");
            info.RedirectStandardInput = true;
            server = Process.Start(info);
            server.StandardOutput.ReadToEndAsync();
            server.StandardError.ReadToEndAsync();

            var log = Path.Combine(logs, "AcsService.log");
            for (var waited = 0; waited < 60000; waited += 200)
            {
                if (File.Exists(log) && ReadShared(log).Contains("Server started"))
                {
                    return;
                }

                Thread.Sleep(200);
            }

            throw new TimeoutException("The ACS server did not start: " + (File.Exists(log) ? ReadShared(log) : "no log"));
        }

        /// <summary>A value of the server's key in this sandbox's registry (Mono keeps a key's values in values.xml).</summary>
        public string ReadServerValue(string name)
        {
            var values = Path.Combine(Root, "registry", "LocalMachine", ServerKey.ToLowerInvariant(), "values.xml").Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(values))
            {
                return null;
            }

            return XDocument.Load(values).Root.Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault();
        }

        public void Dispose()
        {
            if (server != null)
            {
                // The key the console waits for.
                server.StandardInput.Write("x");
                server.StandardInput.Flush();
                if (!server.WaitForExit(30000))
                {
                    server.Kill();
                }

                server.Dispose();
            }

            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        private ProcessStartInfo MonoStart(string fileName, string arguments)
        {
            var info = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(Root, "registry");
            info.EnvironmentVariables["TMPDIR"] = Path.Combine(Root, "tmp");
            return info;
        }

        private static string ReadShared(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Quote(string text) => "'" + text.Replace("'", "'\\''") + "'";
    }
}
