/*
 * A message-less exception whose type alone signals the condition; catch it by type.
 */
using System;

namespace WindowsClientApi.Services.InstallationVerifier
{
    public class UnsupportedPlatformException:Exception
    {
        public UnsupportedPlatformException()
        {
        }
    }
}
