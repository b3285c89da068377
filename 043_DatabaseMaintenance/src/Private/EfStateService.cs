using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
	/// <summary>
	/// Reads Entity Framework's migration history table; a database without the table has no
	/// migration applied. How the queries reach the database is up to the derived class.
	/// </summary>
	internal abstract class EfStateService : IEfStateService
	{
		private const string HistoryTable = "__EFMigrationsHistory";

		protected readonly IDatabaseService databaseService;

		protected EfStateService(IDatabaseService databaseService)
		{
			this.databaseService = databaseService;
		}

		protected abstract Task<T> ExecuteScalarAsync<T>(FormattableString sql);

		public async Task<bool> AnyMigrationAppliedAsync()
		{
			return await GetMigrationCountAsync() > 0;
		}

		public async Task<long> GetMigrationCountAsync()
		{
			if (!await HistoryTableExistsAsync())
			{
				return 0;
			}

			return Convert.ToInt64(await ExecuteScalarAsync<object>(FormattableStringFactory.Create($"SELECT COUNT(*) FROM \"{HistoryTable}\"")));
		}

		/// <summary>
		/// Reads all ids as one list and looks for the id there, so no value goes into the SQL.
		/// </summary>
		public async Task<bool> HasMigrationAsync(string migrationId)
		{
			if (!await HistoryTableExistsAsync())
			{
				return false;
			}

			var ids = await ExecuteScalarAsync<object>(FormattableStringFactory.Create($"SELECT LIST(\"MigrationId\", ',') FROM \"{HistoryTable}\"")) as string;
			return ids != null && ids.Split(',').Contains(migrationId, StringComparer.Ordinal);
		}

		private async Task<bool> HistoryTableExistsAsync()
		{
			return Convert.ToInt64(await ExecuteScalarAsync<object>(FormattableStringFactory.Create($"SELECT COUNT(*) FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = '{HistoryTable}'"))) > 0;
		}
	}
}
