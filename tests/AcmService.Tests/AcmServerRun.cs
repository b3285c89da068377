using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using AcmConfig.RegistryAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AcmService.Tests
{
    /// <summary>
    /// Runs the program in console mode as its own process under Mono (Mono gives a test host no entry assembly,
    /// which the product information reads), with the port set in the registry beforehand.
    /// </summary>
    internal static class AcmServerRun
    {
        public const string IpcPortName = "e82ad51a-19f6-4215-bd34-3c3ff4982a7e";
        private static bool clientChannelRegistered;

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>The server's port comes from the registry (Mono's registry emulation here).</summary>
        public static void SetPort(int port)
        {
            new ServerRegistryAccessor(true).SetPortNumberBase(port);
        }

        /// <summary>
        /// Runs the program (mono AcmService.exe args) and answers its output. When it prints "Press Enter", the
        /// checks run against the running server; then Enter stops it. A start that fails throws StartFailed
        /// with the program's error output.
        /// </summary>
        public static string Main(string[] args, Action whileRunning)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AcmService.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var output = new StringBuilder();
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                string line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    output.AppendLine(line);
                    if (line.StartsWith("Press Enter", StringComparison.Ordinal))
                    {
                        try
                        {
                            whileRunning();
                        }
                        finally
                        {
                            process.StandardInput.WriteLine();
                        }
                    }
                }

                if (!process.WaitForExit(60000))
                {
                    process.Kill();
                }

                if (process.ExitCode != 0)
                {
                    throw new StartFailed("exit code " + process.ExitCode + ": " + error.Result + output);
                }
            }

            return output.ToString();
        }

        public sealed class StartFailed : Exception
        {
            public StartFailed(string errorOutput)
                : base(errorOutput)
            {
            }
        }

        public static T IpcFacade<T>(string interfaceName)
        {
            if (!clientChannelRegistered)
            {
                ChannelServices.RegisterChannel(new IpcClientChannel(), false);
                clientChannelRegistered = true;
            }

            return (T)Activator.GetObject(typeof(T), "ipc://" + IpcPortName + "/" + interfaceName);
        }
    }
}
