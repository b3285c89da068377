/*
 * Log service over log models that adds Start and Stop to the base contract.
 */
using Client.Logs.Private;

namespace Client.Logs
{
    public interface IAuditLogService : ILogBaseService<LogModel>
    {
        void Start();

        void Stop();
    }
}
