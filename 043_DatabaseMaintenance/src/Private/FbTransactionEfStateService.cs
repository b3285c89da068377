using System;
using System.Threading.Tasks;
using FirebirdSql.Data.FirebirdClient;

namespace DatabaseMaintenance.Private
{
	/// <summary>
	/// Runs scalar queries inside the transaction it is made with.
	/// </summary>
	internal class FbTransactionEfStateService : EfStateService, IFbTransactionEfStateService
	{
		private readonly FbTransaction transaction;

		public FbTransactionEfStateService(FbTransaction transaction, IDatabaseService databaseService)
			: base(databaseService)
		{
			this.transaction = transaction;
		}

		protected override Task<T> ExecuteScalarAsync<T>(FormattableString sql)
		{
			return databaseService.ExecuteScalarAsync<T>(transaction, sql);
		}
	}
}
