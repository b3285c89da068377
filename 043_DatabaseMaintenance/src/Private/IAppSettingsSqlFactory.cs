using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Private
{
    /// <summary>
    /// Constructs data-access layer queries for the AppSettings table.
    /// The table's structure is outlined by Telvonex.Models.Configuration.LoginPageSettingsStorage.
    /// The table itself is a standard key-value store.
    /// Backwards compatibility should be ensured for queries at or below Auto10 level due to maintenance job dependencies.
    ///
    /// A typical factory usage:
    /// var sql = await appSettingsSqlFactory.With($"Data source=127.0.0.1:ARVIGOSYSTEM; Server type=SuperServer").GetSelectSqlAsync("AutoBackupSettings");
    /// </summary>
    internal interface IAppSettingsSqlFactory
    {
        /// <summary>
        /// Binds the factory to a Firebird connection string.
        /// </summary>
        /// <param name="connectionString">Firebird connection string.</param>
        /// <returns>Factory worker, which requires both a key and optional value for Insert/Update queries.</returns>
        IAppSettingsSqlFactoryWorker With(string connectionString);

        /// <summary>
        /// Binds the factory to a Firebird transaction.
        /// </summary>
        /// <param name="transaction">An asynchronous Firebird transaction.</param>
        /// <returns>Factory worker, which requires both a key and optional value for Insert/Update queries.</returns>
        IAppSettingsSqlFactoryWorker With(FbTransaction transaction);
    }
}
