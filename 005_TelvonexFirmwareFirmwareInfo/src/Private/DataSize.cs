/*
 * Holds a shared size constant of 1024 * 1024 = 1048576 bytes.
 */
namespace Telvonex.Firmware.FirmwareInfo.Private
{
    internal static class DataSize
    {
        public const int Megabyte = 1 * 1024 * 1024;
    }
}
