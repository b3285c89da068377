/*
 * Declares two contracts, one migrating the database and one setting the connection string and
 * schema.
 */
namespace Lannetor.Component.Core.Data.Database.Service
{
    public interface IMigrationService
    {
        Task MigrateDatabaseToPostGreSql();
    }

    public interface IDatabaseConnectionService
    {
        Task SetConnectionStringAsync();

        Task EnsureSchemaAsync();
    }
}
