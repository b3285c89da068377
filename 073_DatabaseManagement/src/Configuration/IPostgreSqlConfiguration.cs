namespace DatabaseManagement.Configuration;

/// <summary>
/// Where the cluster listens.
/// </summary>
public interface IPostgreSqlConfiguration
{
    string Host { get; }

    int Port { get; }
}
