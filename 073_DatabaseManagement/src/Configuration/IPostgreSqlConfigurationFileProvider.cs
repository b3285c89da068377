/*
 * Exposes the path of the PostgreSQL configuration file that PostgreSqlConfigurationFileService
 * edits.
 */
namespace DatabaseManagement.Configuration;

public interface IPostgreSqlConfigurationFileProvider
{
    string Location { get; }
}
