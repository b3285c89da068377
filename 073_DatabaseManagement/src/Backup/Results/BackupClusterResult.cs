namespace DatabaseManagement.Backup.Results;

public class BackupClusterResult : BackupResult
{
    public ClusterInfo ClusterInfo { get; set; } = new();
}
