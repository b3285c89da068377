namespace Server.Common.DatabaseHandling
{
    public interface IDatabaseConfigurationService
    {
        /// <summary>The main database file; the product's default until the program sets another.</summary>
        string MainDatabaseFilePath { get; set; }

        DatabaseConfiguration GetMainDatabaseConfiguration();
    }
}
