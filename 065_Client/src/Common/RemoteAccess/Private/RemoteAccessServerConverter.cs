/*
 * Extension method that maps a remote storage server info to a RemoteAccessServer. The info's Id
 * fills both Id and Address, and Port, FriendlyName and ServerId are copied across.
 */
using CA.Core.RemoteAccess.RemoteStorage;

namespace Client.Common.RemoteAccess.Private
{
    public static class RemoteAccessServerConverter
    {
        public static RemoteAccessServer ToRemoteAccessServer(this RemoteStorageServerInfo info)
        {
            return new RemoteAccessServer(info.Id,
                                          info.Id,
                                          info.Port,
                                          info.FriendlyName,
                                          info.ServerId);
        }
    }
}
