/*
 * Returns two fixed registry subkey paths, one for server settings and one for client settings;
 * neither path names a hive.
 */
using CA.Core.RegistryAccess;

namespace AcmConfig.RegistryAccess 
{
    public class AcmKnownRegistryPaths : IKnownRegistryPaths
    {
        public string ServerBasePath => @"Software\Telvonex Communications\TELVONEX Device Manager Server";
        
        public string ClientBasePath => @"Software\Telvonex Communications\TELVONEX Device Manager Client";
    }
}
