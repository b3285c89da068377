/*
 * Contract for a background firmware check that callers start and stop.
 */
namespace Client.Common.Firmware
{
    public interface IAutomaticCheckForNewFirmwareService
    {
        void Start();
        void Stop();
    }
}
