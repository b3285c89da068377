/*
 * Supplies fixed registry subkey paths for the server, the shared parent key above it, and the
 * client, behind the known-paths interface.
 */
namespace AcmConfig.RegistryAccess
{
    using CA.Core.RegistryAccess;

    public class AcmKnownRegistryPaths : IKnownRegistryPaths
    {
        public string ServerBasePath => @"Software\Telvonex Communications\TELVONEX Camera Management Server";
        public string ServerCompanyPath => @"Software\Telvonex Communications";
        public string ClientBasePath => @"Software\Telvonex Communications\TELVONEX Camera Management Client";
    }
}
