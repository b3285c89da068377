using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;

namespace AcmAdminConsole.Tests
{
    /// <summary>
    /// A folder of its own for one test: Mono's machine registry (MONO_REGISTRY_PATH) and the IPC sockets (TMPDIR);
    /// the programs run in their own processes with it, as an administrator would run them.
    /// </summary>
    internal sealed class MachineSandbox : IDisposable
    {
        public const string ServerKey = @"SOFTWARE\Telvonex Communications\TELVONEX Camera Management Server";

        private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        private Process server;

        public MachineSandbox()
        {
            Root = Path.Combine(Path.GetTempPath(), "acm-admin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Root, "tmp"));
        }

        public string Root { get; }

        public (int ExitCode, string Output, string Error) RunConsole(params string[] args)
        {
            var info = MonoStart("\"" + Path.Combine(BaseDirectory, "AdmAdminConsole.exe") + "\" " + string.Join(" ", args));
            using (var process = Process.Start(info))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                    throw new TimeoutException("AdmAdminConsole did not end");
                }

                return (process.ExitCode, output.Result, error.Result);
            }
        }

        /// <summary>063 in console mode with the given main database; returns once it waits for Enter.</summary>
        public void StartServer(string databasePath)
        {
            var info = MonoStart("\"" + Path.Combine(BaseDirectory, "AcmService.exe") + "\" startAsConsoleApp \"database=" + databasePath + "\"");
            info.RedirectStandardInput = true;
            server = Process.Start(info);
            server.StandardError.ReadToEndAsync();
            string line;
            while ((line = server.StandardOutput.ReadLine()) != null)
            {
                if (line.StartsWith("Press Enter", StringComparison.Ordinal))
                {
                    server.StandardOutput.ReadToEndAsync();
                    return;
                }
            }

            throw new InvalidOperationException("The ACM server did not start");
        }

        /// <summary>A port nothing listens on, for the server's WCF services.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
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
                server.StandardInput.WriteLine();
                server.StandardInput.Close();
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

        private ProcessStartInfo MonoStart(string arguments)
        {
            var info = new ProcessStartInfo("mono", arguments)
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
    }
}
