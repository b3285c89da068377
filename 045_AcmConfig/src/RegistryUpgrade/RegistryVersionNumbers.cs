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

        /// <summary>
        /// No client local-machine scripts exist, so the store stays at the first version.
        /// </summary>
        public int ClientLocalMachineVersion => 1;
    }
}
