/*
 * Carries one line of UTF-8 text each way over a local named pipe. The client side connects,
 * writes a request and reads one reply. The server side creates a fresh single-instance pipe for
 * every call, waits for one connection, passes the request line to a handler and writes back its
 * result. Both sides use the same fixed pipe name, so a caller must run HandleRequest in a loop to
 * serve more than one request.
 */
namespace ClientService.Private
{
    using System;
    using System.IO;
    using System.IO.Pipes;
    using System.Text;
    using System.Threading;
    using Telvonex.Core.Logging;

    internal static class Communication
    {
        private const string PipeName = "4ad46fc4-df19-4e80-af7e-0ceb6f346dfd";

        /// <summary>
        /// Returns null when the server closes the pipe without writing a line, because ReadLine
        /// then reaches the end of the stream.
        /// </summary>
        public static string SendRequest(string request)
        {
            string? response = null;

            using (var pipeClient = new NamedPipeClientStream(
                serverName: ".",
                pipeName: PipeName,
                direction: PipeDirection.InOut,
                options: PipeOptions.None,
                impersonationLevel: System.Security.Principal.TokenImpersonationLevel.None))
            {
                // Throws TimeoutException after five seconds if no server instance is waiting,
                // which ClientInstaller treats as the service being unreachable.
                pipeClient.Connect(timeout: 5000);

                EventLogWriter.Debug("Connection Established");

                var writer = new StreamWriter(pipeClient, Encoding.UTF8);
                var reader = new StreamReader(pipeClient, Encoding.UTF8);

                writer.WriteLine(request);
                // StreamWriter buffers its output, so without this flush the server would block
                // waiting for the line while this side blocks in ReadLine.
                writer.Flush();

                response = reader.ReadLine();
            }

            return response;
        }

        public static string HandleRequest(Func<string?, string> requestHandler, CancellationToken ct)
        {
            try
            {
                using (var pipeServer = CreatePipeServer())
                {
                    // Cancelling ct aborts the wait with OperationCanceledException, which is the
                    // only way a server blocked here is released.
                    pipeServer.WaitForConnectionAsync(ct).Wait(ct);

                    var reader = new StreamReader(pipeServer, Encoding.UTF8);
                    var writer = new StreamWriter(pipeServer, Encoding.UTF8);

                    var request = reader.ReadLine();
                    var response = requestHandler(request);

                    writer.WriteLine(response);
                    writer.Flush();

                    return response;
                }
            }
            catch (OperationCanceledException)
            {
                requestHandler(null);//Used to terminate the loop
                // The empty reply carries no ERROR prefix, so the calling loop logs nothing and
                // then sees the cancelled token.
                return "";
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                EventLogWriter.Error("Failed to read requests, " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Builds a pipe that local authenticated users may read and write, while network-logon
        /// identities are denied the same rights, so remote callers are refused.
        /// </summary>
        private static NamedPipeServerStream CreatePipeServer()
        {
            var pipeSecurity = new PipeSecurity();

            var sid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.AuthenticatedUserSid, null);
            var networkSid = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.NetworkSid, null);

            pipeSecurity.AddAccessRule(new PipeAccessRule(sid, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow));
            pipeSecurity.AddAccessRule(new PipeAccessRule(networkSid, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Deny));

            // With a single server instance, a second client cannot connect until this request is
            // served and the pipe is disposed.
            return new NamedPipeServerStream(
                 pipeName: PipeName,
                 direction: PipeDirection.InOut,
                 maxNumberOfServerInstances: 1,
                 transmissionMode: PipeTransmissionMode.Byte,
                 options: PipeOptions.None,
                 inBufferSize: 1024,
                 outBufferSize: 1024,
                 pipeSecurity: pipeSecurity);
        }
    }
}
