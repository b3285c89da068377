/*
 * Runs an installer by sending a request of the form "INSTALL: path;arguments;isMsi" to the client
 * service over a pipe. If that send fails, it handles the same request inside the current process
 * instead. The signature is checked and the service status is logged before sending. The reply
 * must be an "EXITCODE: " message whose data is parsed as the installer's exit code, and any other
 * reply throws FormatException. SendRequest turns timeouts and other non-fatal failures into the
 * private SendRequestException, which is the only exception the fallback catches.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using ClientService;
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Security;
using System.ServiceProcess;

namespace Client.Application.LogOn.Private.ClientSwitch.Installer
{
    [SingleInstance]
    internal class ClientInstaller : IClientInstaller
    {
        private readonly IClientInstallerOperations clientInstallerOperations;

        public ClientInstaller(IClientInstallerOperations clientInstallerOperations)
        {
            this.clientInstallerOperations = clientInstallerOperations;
        }

        /// <summary>
        /// Run Installer program from provided path, Execute installation by provided arguments.
        /// Track exit code.
        /// </summary>
        /// <param name="filePath">Installer Path</param>
        /// <param name="arguments">Installer Arguments</param>
        /// <param name="isMsi">type of installer</param>
        public int Run(string filePath, string arguments, bool isMsi)
        {
            // The bool concatenates as True or False, giving for example "INSTALL:
            // C:\x\setup.msi;/quiet;True".
            var request = "INSTALL: " + filePath + ";" + arguments + ";" + isMsi;

            Log.Debug("Request: " + request);

            clientInstallerOperations.ValidateSignature(filePath);

            // This only writes the service state to the log; a missing service does not stop the
            // pipe attempt.
            CheckServiceStatus();

            string response;

            try
            {
                response = SendRequest(request);
            }
            catch (SendRequestException)
            {
                Log.Info("Handling request within client process, UAC Elevation may be requested");

                // On the in-process path, a failed signature check aborts with SecurityException
                // before anything is run.
                if (!clientInstallerOperations.ValidateSignature(filePath))
                    throw new SecurityException("Installer file signature could not be validated");
                // The in-process request carries a fourth field, for example "INSTALL:
                // C:\x\setup.msi;/quiet;True;True".
                request = request + ";" + true;

                response = clientInstallerOperations.HandleInstallRequest(request);
            }

            Log.Debug("Response: '" + response + "'");
            if (MessageCodes.IsCodeType(response, "EXITCODE: "))
            {
                // The data is parsed with the invariant culture, and text that is not an integer
                // throws here.
                return int.Parse(MessageCodes.ParseData(response, "EXITCODE: "), CultureInfo.InvariantCulture);
            }

            throw new FormatException(response);
        }

        private string SendRequest(string request)
        {
            Log.Debug("Sending request to service");
            try
            {
                return clientInstallerOperations.SendRequestOverPipe(request);
            }
            catch (TimeoutException e)
            {
                Log.Warn("Could not contact the client service");
                throw new SendRequestException(e.Message);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn("Failed to send requests to service, " + e.Message);
                throw new SendRequestException(e.Message);
            }
        }

        private static void CheckServiceStatus()
        {
            try
            {
                // A missing service can surface as any of the three exceptions caught below, and
                // all of them are logged the same way.
                using var serviceController = new ServiceController("AcsClientService");
                Log.Info($"Client Service status: {serviceController.Status}");
            }
            catch (ArgumentException)
            {
                Log.Info("Client Service status: Service not found");
            }
            catch (InvalidOperationException)
            {
                Log.Info("Client Service status: Service not found");
            }
            catch (System.ComponentModel.Win32Exception)
            {
                Log.Info("Client Service status: Service not found");
            }
        }

        /// <summary>
        /// The class is private and thrown only by SendRequest, which keeps the fallback limited to
        /// send failures.
        /// </summary>
        private class SendRequestException : ApplicationException
        {
            public SendRequestException(string message) : base(message)
            {
            }
        }
    }
}
