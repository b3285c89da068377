/*
 * Connectivity state, Unknown by default, otherwise Online or Offline.
 */
namespace Client.Configuration.License.Status
{
    internal enum SystemConnectivityStatus
    {
        Unknown,
        Online,
        Offline
    }
}
