/*
 * Exposes the PostgreSQL installation and data paths from an ILocations instance through two
 * provider interfaces, reading each path afresh on every property access.
 */
using CA.Core.ApplicationSettings;
using DatabaseManagement.RuntimeEnvironment;
using DatabaseManagement.Configuration;

namespace AcsSystemReport.Product
{
    internal sealed class PostgreSqlLocationProvider : IPostgreSqlInstallationLocationProvider, IPostgreSqlDataLocationProvider
    {
        private ILocations locations;


        public PostgreSqlLocationProvider(ILocations locations)
        {
            this.locations = locations;
        }
        /// <summary>
        /// A null path from ILocations is passed through unchanged.
        /// </summary>
        public string? PostgreSqlInstallationPath
        {
            get { return locations.PostgreSqlInstallationPath; }
        }

        public string? PostgreSqlDataPath
        {
            get { return locations.PostgreSqlDataPath; }
        }
    }
}
