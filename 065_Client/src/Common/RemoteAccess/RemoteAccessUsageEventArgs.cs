/*
 * Event argument that carries one RemoteAccessUsage snapshot, set by the constructor and read-only
 * afterwards.
 */
using System;

namespace Client.Common.RemoteAccess
{
    public class RemoteAccessUsageEventArgs : EventArgs
    {
        public RemoteAccessUsageEventArgs(RemoteAccessUsage remoteAccessUsage)
        {
            this.RemoteAccessUsage = remoteAccessUsage;
        }

        public RemoteAccessUsage RemoteAccessUsage { get; }
    }
}
