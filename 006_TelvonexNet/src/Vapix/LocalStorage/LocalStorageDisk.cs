/*
 * Plain data holder for one local storage disk's sizes, connection status, full and locked flags,
 * and group.
 */
namespace Telvonex.Net.Vapix.LocalStorage
{
    public class LocalStorageDisk
    {
        public string Id { get; set; }
        public int TotalSize { get; set; }
        public int FreeSize { get; set; }
        public LocalDiskConnectionStatus Status { get; set; }
        public bool DiskFull { get; set; }
        public bool Locked { get; set; }
        public string Group { get; set; }
    }
}
