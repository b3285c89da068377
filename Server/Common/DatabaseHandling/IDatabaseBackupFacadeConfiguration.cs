namespace Server.Common.DatabaseHandling
{
    public interface IDatabaseBackupFacadeConfiguration
    {
        /// <summary>The object URI of the backup facade on the server's IPC channel.</summary>
        string InterfaceName { get; }
    }
}
