/*
 * Supplies two fixed names for system-wide objects; the Global\ prefix puts each in the namespace
 * shared by all Windows sessions.
 */
using CA.Core.ApplicationSettings;
using CA.Core.Reflection;

namespace AcmConfig.ApplicationSettings
{
    public static class AcmIpcInfo
    {
        public static string GlobalClientShutdownEventName => @"Global\47c060ce-4f65-4e6c-a927-d794ce48a516";
        
        public static string GlobalAdminShutdownEventName => @"Global\E6ED1BB4-BF2E-11DF-93BD-56CADFD72085";
    }
}
