namespace CA.Core.ServiceControlCommunication.Messages
{
    /// <summary>
    /// The table operation a migration step is doing.
    /// </summary>
    public enum DatabaseUpgradeOperation
    {
        CreateTable,
        DropTable,
        AlterTable,
        Insert,
        Delete,
        Update
    }
}
