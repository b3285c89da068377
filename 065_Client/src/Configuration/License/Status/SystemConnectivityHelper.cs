/*
 * Maps a boolean online flag to SystemConnectivityStatus: true gives Online, false gives Offline.
 */
namespace Client.Configuration.License.Status
{
    internal static class SystemConnectivityHelper
    {
        internal static SystemConnectivityStatus ToConnectivityStatus(bool isOnline)
        {
            if (!isOnline)
            {
                return SystemConnectivityStatus.Offline;
            }

            return SystemConnectivityStatus.Online;
        }
    }
}
