namespace AcmConfig.RegistryUpgrade
{
    /// <summary>
    /// Each number is the schema version reached by running every script of that kind; it must
    /// equal the highest ToVersion among them.
    /// </summary>
    public class RegistryVersionNumbers : CA.Core.RegistryUpgrade.IRegistryVersionNumbers
    {
        public int ServerVersion => 4;

        public int ClientCurrentUserVersion => 3;
    }
}
