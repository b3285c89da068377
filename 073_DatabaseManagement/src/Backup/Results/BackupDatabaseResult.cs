namespace DatabaseManagement.Backup.Results;

public class BackupDatabaseResult : BackupResult
{
}
