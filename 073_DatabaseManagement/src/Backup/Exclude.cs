namespace DatabaseManagement.Backup;

/// <summary>
/// pg_dump patterns of schemas and tables left out of a database backup.
/// </summary>
public class Exclude
{
    public string[] SchemaPatterns { get; set; } = [];

    public string[] TablePatterns { get; set; } = [];
}
