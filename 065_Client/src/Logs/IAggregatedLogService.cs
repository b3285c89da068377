/*
 * Log service over log models that can be started and stopped.
 */
using Client.Logs.Private;

namespace Client.Logs
{
    public interface IAggregatedLogService : ILogBaseService<ILogModel>
    {
        void Start();
        void Stop();
    }
}
