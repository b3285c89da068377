using Telvonex.Core.Logging;

using CA.Core.OS;

namespace AcmSetupSystemRequirements
{
    /// <summary>
    /// Containing domain related helper methods.
    /// </summary>
    internal static class Domain
    {
        /// <summary>
        /// Checks whether or not the user is connected
        /// to a domain with group policies.
        /// </summary>
        /// <returns>Is user connected to a domain.</returns>
        internal static int IsUserConnected()
        {
            Log.Info("IsUserConnected");

            // The result is the process exit code, so 1 means part of a domain and 0 means not;
            // the installer reads only this value.
            bool isUserConnected = SystemInformation.IsPartOfDomain;
            Log.Info("IsUserConnected - connected: {0}", isUserConnected);
            if (!isUserConnected)
            {
                return 0;
            }

            return 1;
        }
    }
}
