namespace DatabaseManagement.Connection;

/// <summary>
/// Connection information given by the user instead of read from the local cluster.
/// </summary>
public interface ICustomDatabaseConnectionInfo : IDatabaseConnectionInfo
{
    string Host { get; set; }

    int Port { get; set; }

    string Username { get; set; }

    string Password { get; set; }
}
