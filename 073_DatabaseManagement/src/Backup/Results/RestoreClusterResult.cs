namespace DatabaseManagement.Backup.Results;

public class RestoreClusterResult : RestoreResult
{
    /// <summary>
    /// A tablespace whose location could not be used was left out, so its objects went to the
    /// default tablespace.
    /// </summary>
    public bool TablespaceFallbackUsed { get; set; }
}
