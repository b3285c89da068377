/*
 * Implements the low-level installer steps: a signature check through FileSignature, in-process
 * handling through one InstallHandler, and a single-line request and response over a local named
 * pipe. The class is registered as a single instance, so that one InstallHandler serves every
 * in-process request.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using ClientService;
using ClientService.Installer;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.Text;

namespace Client.Application.LogOn.Private.ClientSwitch.Installer
{
    [SingleInstance]
    internal class ClientInstallerOperations : IClientInstallerOperations
    {
        private readonly InstallHandler installHandler = new InstallHandler(new InstallerOperations());
        /// <summary>
        /// This value is in milliseconds. Connect throws TimeoutException after five seconds
        /// without a server, and ClientInstaller treats that as the signal to fall back.
        /// </summary>
        private const int PipeTimeout = 5000;

        public bool ValidateSignature(string filePath)
        {
            return FileSignature.IsValidSignature(filePath);
        }

        public string HandleInstallRequest(string request)
        {
            return installHandler.HandleRequest(request, false);
        }

        public string SendRequestOverPipe(string request)
        {
            // Establish connection to the AcsClientService Installer Pipe from the current process
            using var pipeClient = new NamedPipeClientStream(".", "4ad46fc4-df19-4e80-af7e-0ceb6f346dfd", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.None);
            // "." addresses the local machine, and no impersonation level is granted to the pipe
            // server.
            pipeClient.Connect(PipeTimeout);
            Log.Debug("Connection Established");

            // Pipe reader and writer
            var output = new StreamWriter(pipeClient, Encoding.UTF8);
            var input = new StreamReader(pipeClient, Encoding.UTF8);

            // Sending request, flush the stream and receiving response
            output.WriteLine(request);
            // StreamWriter buffers its output, so without Flush the request might never reach the
            // server and ReadLine would wait.
            output.Flush();

            // ReadLine returns null if the pipe closes before a full line arrives.
            return input.ReadLine();
        }
    }
}
