namespace ServiceControl.Components.StatusReceiving
{
    /// <summary>
    /// The table operation of a migration step, as shown to the user.
    /// </summary>
    public enum UpgradeOperation
    {
        CreateTable,
        DropTable,
        AlterTable,
        Insert,
        Delete,
        Update
    }
}
