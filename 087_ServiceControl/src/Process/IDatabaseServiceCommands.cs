namespace ServiceControl.Process
{
    /// <summary>
    /// Console commands for the database service (DatabaseServiceCommands).
    /// </summary>
    public interface IDatabaseServiceCommands : IServiceCommands
    {
    }
}
