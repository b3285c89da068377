/*
 * Runs a signed installer from a client process and returns its exit code. The signature is
 * checked locally first, then the request is sent to the service over the pipe. If the service
 * cannot be reached or rejects the signature, the same request is handled in this process with UAC
 * elevation. Only an EXITCODE reply yields a result; any other reply becomes a FormatException
 * carrying the reply text.
 */
namespace ClientService.Public
{
    using System;
    using System.Globalization;
    using System.ServiceProcess;
    using Telvonex.Core.Logging;
    using ClientService.Private;

    internal class ClientInstaller : IClientInstaller
    {
        public int Run(string filePath, string arguments, bool isMsi)
        {
            // isMsi is appended as True or False, which InstallHandler parses back with
            // bool.TryParse.
            var response = "INSTALL: " + filePath + ";" + arguments + ";" + isMsi;
            Log.Debug("Request: " + response);
            if (!FileSignature.IsValidSignature(filePath))
            {
                Log.Warn("File signature is not valid: " + filePath);
                throw new InvalidOperationException("File signature is not valid: " + filePath);
            }

            // Only logs the service state; the outcome does not change what happens next.
            CheckServiceStatus();

            //First try to send a request to service
            try
            {
                response = SendRequest(response);
            }
            catch (SendRequestException)
            {
                //failed to send a request to service, probably because of permission errors.
                //Let's try client executable instead. UAC Elevation may be requested
                Log.Info("Handling request within client process, UAC Elevation may be requested");

                // Adds the fourth field, useUac, so that StartProcess uses the runas verb;
                // verification is skipped here because the signature was already checked above.
                response = response + ";" + true;
                response = InstallHandler.HandleRequest(response, shouldVerifyFile: false);
            }

            Log.Debug("Response: '" + response + "'");
            if (MessageCodes.IsCodeType(response, MessageCodes.ExitCodeResponse))
            {
                // int.Parse throws FormatException if the text after the prefix is not a plain
                // integer.
                return int.Parse(MessageCodes.ParseData(response, MessageCodes.ExitCodeResponse),
                    CultureInfo.InvariantCulture);
            }
            throw new FormatException(response);
        }

        /// <summary>
        /// Wraps every failure, including a SIGNATURE error reply from the service, in
        /// SendRequestException so that Run falls back to local handling; a plain ERROR reply is
        /// returned as is and ends as a FormatException in Run.
        /// </summary>
        private static string SendRequest(string request)
        {
            Log.Debug("Sending request to service");

            try
            {
                var response = Communication.SendRequest(request);

                if (MessageCodes.IsCodeType(response, MessageCodes.ErrorSignatureResponse))
                {
                    throw new SendRequestException(response);
                }

                return response;
            }
            catch (System.TimeoutException e)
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

        /// <summary>
        /// Every service lookup failure is logged as not found and swallowed.
        /// </summary>
        private static void CheckServiceStatus()
        {
            try
            {
                using ServiceController service = new ServiceController(Service.NameOfService);
                Log.Info($"Client Service status: {service.Status}");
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

        #region private classes
        private class SendRequestException : ApplicationException
        {
            public SendRequestException(string message) : base(message)
            {
            }
        }
        #endregion
    }
}
