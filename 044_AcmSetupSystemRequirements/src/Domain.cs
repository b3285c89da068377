/*
 * Returns 1 when SystemInformation.IsPartOfDomain is true and 0 otherwise, after logging the
 * value; Program hands this back as the process exit code.
 */
using Telvonex.Core.Logging;
using CA.Core.OS;
using System.Management;

namespace AcmSetupSystemRequirements
{
    static class Domain
    {
        internal static int IsUserConnected()
        {
            Log.Info("IsUserConnected");
            bool isDomainUser = SystemInformation.IsPartOfDomain;
            Log.Info("IsUserConnected - connected: {0}", isDomainUser);

            if (!isDomainUser)
                return 0;

            return 1;
        }
    }
}
