/*
 * Supplies the database connection-info file path by forwarding to the injected locations
 * settings, reading that path anew on every access rather than caching it.
 */
#nullable enable

namespace SetupActions
{
    using CA.Core.ApplicationSettings;
    using DatabaseManagement.Connection;

    internal class ConnectionInfoLocationProvider : IConnectionInfoLocationProvider
    {
        private readonly ILocations locations;

        public ConnectionInfoLocationProvider(ILocations locations) => this.locations = locations;

        public string DatabaseConnectionInfoLocation => this.locations.DatabaseConnectionInfoFilePath;
    }
}
