namespace ServiceControl.Process
{
    /// <summary>
    /// Status of the database service (DatabaseServiceStatus).
    /// </summary>
    public interface IDatabaseServiceStatus : IServiceStatus
    {
    }
}
