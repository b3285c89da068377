/*
 * Bit flags for discovered features, e.g. Cert with Ssh is 5, and zero means none.
 */
using System;

namespace DeviceCommunication.Service.ApiDiscovery
{
    [Flags]
    public enum Capabilities
    {
        Cert = 1,
        OidcSetup = 2,
        Ssh = 4,
    }
}
