using CA.Core.RegistryAccess;

namespace MimetoConfig.RegistryAccess
{
    public class ClientLanguageRegistryAccessor : AcmConfig.RegistryAccess.ClientLanguageRegistryAccessor
    {
        public ClientLanguageRegistryAccessor(IRegistryAccessorFactory registryAccessorFactory)
            : base(registryAccessorFactory)
        {
        }
    }
}
