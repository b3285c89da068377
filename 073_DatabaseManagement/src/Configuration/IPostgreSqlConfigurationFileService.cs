/*
 * Contract for changing the port setting inside the PostgreSQL configuration file.
 */
namespace DatabaseManagement.Configuration;

public interface IPostgreSqlConfigurationFileService
{
    void UpdatePort(int port);
}
