/*
 * Contract for handing a single alarm DTO to a notification target.
 */
namespace Client.Application.Alarms.Private.Process
{
    using WindowsClientApi.Common.AlarmHandling;

    public interface IAlarmNotifier
    {
        void Notify(AlarmDto alarm);
    }
}
