/*
 * Adapts the registered ILocations to IPostgreSqlDataLocationProvider, reading PostgreSqlDataPath
 * from it on each access rather than caching it.
 */
using CA.Core.ApplicationSettings;
using DatabaseManagement.Configuration;

namespace SetupActions
{
    internal class PostgreSqlDataLocationProvider : IPostgreSqlDataLocationProvider
    {
        private readonly ILocations locations;

        public PostgreSqlDataLocationProvider(ILocations locations)
        {
            this.locations = locations;
        }

        public string PostgreSqlDataPath => this.locations.PostgreSqlDataPath;
    }
}
