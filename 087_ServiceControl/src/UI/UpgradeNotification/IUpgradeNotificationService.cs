/*
 * Lets a host start and stop upgrade notification handling.
 */
namespace ServiceControl.UI.UpgradeNotification
{
    public interface IUpgradeNotificationService
    {
        void Start();

        void Stop();
    }
}
