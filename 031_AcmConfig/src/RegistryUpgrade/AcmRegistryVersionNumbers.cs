/*
 * Declares the target registry versions: server 3 and client current-user 2. Each equals the
 * ToVersion of the last script for that target.
 */
namespace AcmConfig.RegistryUpgrade
{
    using CA.Core.RegistryUpgrade;

    public class AcmRegistryVersionNumbers : IRegistryVersionNumbers
    {
        public int ServerVersion
        {
            get { return 3; }
        }

        public int ClientCurrentUserVersion
        {
            get { return 2; }
        }
    }
}
