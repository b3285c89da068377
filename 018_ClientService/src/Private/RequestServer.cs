/*
 * Serves install requests from the pipe one at a time until the token is cancelled, and logs any
 * reply that begins with ERROR:.
 */
namespace ClientService.Private
{
    using System.Threading;

    internal static class RequestServer
    {
        public static void RunRequestServer(CancellationToken ct)
        {
            EventLogWriter.Debug("Request Server: Starting");

            while (!ct.IsCancellationRequested)
            {
                EventLogWriter.Info("Awaiting request");

                // A null request arrives only on cancellation and yields an empty reply, so
                // nothing is installed.
                var response = Communication.HandleRequest(request => request != null ? InstallHandler.HandleRequest(request, true) : string.Empty, ct);

                if (MessageCodes.IsCodeType(response, MessageCodes.ErrorResponse))
                {
                    EventLogWriter.Warn(response);
                }
            }

            EventLogWriter.Debug("Request Server: Stopped");
        }
    }
}
