/*
 * Exposes the PostgreSQL data directory by reading it from the injected ILocations each time the
 * property is read.
 */
namespace AcsServiceControlConsole;

using CA.Core.ApplicationSettings;
using DatabaseManagement.Configuration;

public class PostgreSqlDataLocationProvider : IPostgreSqlDataLocationProvider
{
    private readonly ILocations locations;

    public PostgreSqlDataLocationProvider(ILocations locations)
    {
        this.locations = locations;
    }

    public string PostgreSqlDataPath => this.locations.PostgreSqlDataPath;
}
