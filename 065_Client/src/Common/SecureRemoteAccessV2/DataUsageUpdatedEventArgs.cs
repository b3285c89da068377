/*
 * Carries a data usage snapshot to event handlers. The snapshot is set once in the constructor and
 * cannot be replaced from outside.
 */
using System;

namespace Client.Common.SecureRemoteAccessV2
{
    public class DataUsageUpdatedEventArgs : EventArgs
    {
        public DataUsageUpdatedEventArgs(SecureRemoteAccessV2DataUsage secureRemoteAccessV2DataUsage)
        {
            SecureRemoteAccessV2DataUsage = secureRemoteAccessV2DataUsage;
        }

        public SecureRemoteAccessV2DataUsage SecureRemoteAccessV2DataUsage { get; private set; }
    }
}
