/*
 * Creates sessions over a connection the caller has already opened, with or without a transaction,
 * and gives each session the same random number generator. Neither this provider nor the session
 * disposes the connection or the transaction, so the caller keeps them.
 */
using DatabaseManagement.Wrappers;
using Npgsql;

namespace DatabaseManagement.Connection;

internal class DatabaseAdministrationSessionProvider : IDatabaseAdministrationSessionProvider
{
    private readonly IRandomNumberGeneratorWrapper randomNumberGenerator;

    public DatabaseAdministrationSessionProvider(IRandomNumberGeneratorWrapper randomNumberGenerator)
    {
        this.randomNumberGenerator = randomNumberGenerator;
    }

    public IDatabaseAdministrationSession Create(NpgsqlConnection connection)
    {
        return new DatabaseAdministrationSession(connection, randomNumberGenerator);
    }

    public IDatabaseAdministrationSession Create(NpgsqlConnection connection, NpgsqlTransaction transaction)
    {
        return new DatabaseAdministrationSession(connection, transaction, randomNumberGenerator);
    }
}
