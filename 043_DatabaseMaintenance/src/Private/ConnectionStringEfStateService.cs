/*
 * A state service whose scalar queries each run through the database service on the connection
 * string given at construction, supplying the base class's ExecuteScalarAsync override.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
	internal class ConnectionStringEfStateService : EfStateService, IConnectionStringEfStateService
	{
		private readonly string connectionString;

		public ConnectionStringEfStateService(string connectionString, IDatabaseService databaseService)
			: base(databaseService)
		{
			this.connectionString = connectionString;
		}

		protected override Task<T> ExecuteScalarAsync<T>(FormattableString sql)
		{
			return databaseService.ExecuteScalarAsync<T>(connectionString, sql);
		}
	}
}
