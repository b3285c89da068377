/*
 * Log service over alarm models that adds Start and Stop to the base contract.
 */
using Client.Application.Alarms;
using Client.Logs.Private;

namespace Client.Logs
{
    public interface IAlarmLogService : ILogBaseService<AlarmModel>
    {
        void Start();

        void Stop();
    }
}
