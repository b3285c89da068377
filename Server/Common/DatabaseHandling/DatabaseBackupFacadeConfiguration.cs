namespace Server.Common.DatabaseHandling
{
    public class DatabaseBackupFacadeConfiguration : IDatabaseBackupFacadeConfiguration
    {
        public DatabaseBackupFacadeConfiguration(string interfaceName)
        {
            InterfaceName = interfaceName;
        }

        public string InterfaceName { get; }
    }
}
