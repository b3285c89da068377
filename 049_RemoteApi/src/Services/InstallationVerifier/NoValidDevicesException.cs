/*
 * A message-less, serializable exception whose type alone signals the condition.
 */
using System;

namespace WindowsClientApi.Services.InstallationVerifier
{
    [Serializable]
    public class NoValidDevicesException : Exception
    {
        public NoValidDevicesException()
        {
        }
    }
}
