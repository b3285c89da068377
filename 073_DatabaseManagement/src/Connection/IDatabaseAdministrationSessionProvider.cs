/*
 * Builds sessions over an Npgsql connection, with an overload that also binds an existing
 * transaction.
 */
using Npgsql;

namespace DatabaseManagement.Connection;

public interface IDatabaseAdministrationSessionProvider
{
    IDatabaseAdministrationSession Create(NpgsqlConnection connection);
    IDatabaseAdministrationSession Create(NpgsqlConnection connection, NpgsqlTransaction transaction);
}
