namespace DatabaseManagement.Backup.Results;

/// <summary>
/// Roles and tablespaces a cluster backup holds.
/// </summary>
public class ClusterInfo
{
    public IList<string> Roles { get; set; } = new List<string>();

    public IList<string> Tablespaces { get; set; } = new List<string>();
}
