/*
 * Single-method contract for requesting that the cache be retriggered.
 */
namespace Client.Common.Firmware
{
    public interface INewFirmwareNotificationService
    {
        void RetriggerCache();
    }
}
