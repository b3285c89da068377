using CA.Core.ApplicationSettings;
using Telvonex.Core.DependencyInjection;

namespace Server.Common.DatabaseHandling.Private
{
    /// <summary>
    /// One instance, so a path the program sets (option database) holds for every later reader. The log-on is the
    /// Firebird default of the embedded server.
    /// </summary>
    [SingleInstance]
    internal class DatabaseConfigurationService : IDatabaseConfigurationService
    {
        private const string UserName = "SYSDBA";
        private const string Password = "masterkey";

        public DatabaseConfigurationService()
        {
            MainDatabaseFilePath = SettingsService.Get<IServerDefaultValues>().DefaultMainDatabasePath;
        }

        public string MainDatabaseFilePath { get; set; }

        public DatabaseConfiguration GetMainDatabaseConfiguration()
        {
            return new DatabaseConfiguration(MainDatabaseFilePath, UserName, Password);
        }
    }
}
