/*
 * Runs an installer file and returns its exit code. Files that FileSignature rejects are refused,
 * the local client service state is logged, and a one-line request goes to that service over a
 * named pipe. If the pipe exchange fails, or the service replies with a signature error, the
 * request gets an extra ";True" field and is handled in the client process instead. Either path
 * must produce an "EXITCODE: " reply, which is parsed as the integer result.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using Telvonex.Core.Logging;
using ClientService.Private;

namespace Client.Application.LogOn.Private.ClientSwitch
{
    internal class ClientInstaller : IClientInstaller
    {
        public int Run(string filePath, string arguments, bool isMsi)
        {
            string response;
            // Fields are joined with ';' and the bool prints as "True" or "False", e.g. "INSTALL:
            // setup.msi;/quiet;True".
            var request = $"INSTALL: {filePath};{arguments};{isMsi}";

            Log.Debug("Request: " + request);

            // The check runs before any request is made, so an unsigned file stops the install
            // with InvalidDataException.
            if (!FileSignature.IsValidSignature(filePath))
            {
                Log.Warn("Installer file does not have a valid signature: " + filePath);
                throw new InvalidDataException("Installer file does not have a valid signature: " + filePath);
            }

            // Only logs; its outcome never changes which path is taken.
            CheckServiceStatus();

            try
            {
                response = SendRequest(request);
            }
            catch (SendRequestException)
            {
                // Every failure of SendRequest arrives as SendRequestException, so timeouts, pipe
                // errors and signature-error replies all lead to in-process handling.
                Log.Info("Handling request within client process, UAC Elevation may be requested");
                request += ";" + true;

                response = InstallHandler.HandleRequest(request, false);
            }

            Log.Debug("Response: '" + response + "'");

            if (MessageCodes.IsCodeType(response, "EXITCODE: "))
            {
                // For a reply "EXITCODE: 1603" the data after the prefix is parsed with the
                // invariant culture, giving 1603.
                return int.Parse(MessageCodes.ParseData(response, "EXITCODE: "), CultureInfo.InvariantCulture);
            }

            // Any reply without the exit-code prefix is raised as a FormatException carrying the
            // raw reply.
            throw new FormatException(response);
        }

        private static string SendRequest(string request)
        {
            Log.Debug("Sending request to service");

            try
            {
                var response = SendRequestOverPipe(request);

                // A signature-error reply is turned into a failure rather than returned, which
                // sends Run to the in-process path.
                if (MessageCodes.IsCodeType(response, "ERROR:  SIGNATURE: "))
                {
                    throw new SendRequestException(response);
                }

                return response;
            }
            catch (System.TimeoutException ex)
            {
                Log.Warn("Could not contact the client service");
                throw new SendRequestException(ex.Message);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to send requests to service, " + ex.Message);
                throw new SendRequestException(ex.Message);
            }
        }

        /// <summary>
        /// The three caught exception types are treated as a missing service and only logged, so
        /// the install continues.
        /// </summary>
        private static void CheckServiceStatus()
        {
            try
            {
                using (var ctlr = new ServiceController("AcsClientService"))
                {
                    Log.Info($"Client Service status: {ctlr.Status}");
                }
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

        private static string SendRequestOverPipe(string request)
        {
            string response = null;

            // Connects on the local machine ("."), waits up to 5000 ms, then sends exactly one
            // line and reads exactly one line back.
            using (var clientPipe = new NamedPipeClientStream(".", "4ad46fc4-df19-4e80-af7e-0ceb6f346dfd", PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.None))
            {
                clientPipe.Connect(5000); // Service should be up and running so 5 secs should be more than enough

                Log.Debug("Connection Established");

                var writer = new StreamWriter(clientPipe, Encoding.UTF8);
                var reader = new StreamReader(clientPipe, Encoding.UTF8);
                writer.WriteLine(request);
                // Flushing pushes the buffered request through the pipe before ReadLine blocks;
                // without it both ends could wait on each other.
                writer.Flush();
                response = reader.ReadLine();
            }

            return response;
        }

        /// <summary>
        /// Private marker exception that Run catches to switch to in-process handling.
        /// </summary>
        private class SendRequestException : ApplicationException
        {
            public SendRequestException(string message)
                : base(message)
            {
            }
        }
    }
}
