/*
 * Produces the SQL that reads, counts, inserts and updates one application setting by key,
 * matching table and column names to the schema the database uses. The factory hands out a worker
 * bound either to a connection string or to an open Firebird transaction. The worker asks its
 * state service whether any migration has been applied and picks one of two naming sets from the
 * answer. Each query method repeats that check, so each statement matches the schema at the moment
 * it is built.
 */
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
	internal class AppSettingsSqlFactory : IAppSettingsSqlFactory
	{
		/// <summary>
		/// These providers turn a connection string or a transaction into a state service, and they
		/// are called on each With call, so each worker gets its own service.
		/// </summary>
		private readonly Func<string, IEfStateService> efStateServiceWithConnectionStringProvider;
		private readonly Func<FbTransaction, IEfStateService> efStateServiceWithTransactionProvider;

		public AppSettingsSqlFactory
			(
				Func<string, IConnectionStringEfStateService> efStateServiceWithConnectionStringProvider,
				Func<FbTransaction, IFbTransactionEfStateService> efStateServiceWithTransactionProvider
			)
		{
			this.efStateServiceWithConnectionStringProvider = efStateServiceWithConnectionStringProvider;
			this.efStateServiceWithTransactionProvider = efStateServiceWithTransactionProvider;
		}

		public IAppSettingsSqlFactoryWorker With(string connectionString)
		{
			return new AppSettingsSqlFactoryWorker(efStateServiceWithConnectionStringProvider(connectionString));
		}

		public IAppSettingsSqlFactoryWorker With(FbTransaction transaction)
		{
			return new AppSettingsSqlFactoryWorker(efStateServiceWithTransactionProvider(transaction));
		}

		private class AppSettingsSqlFactoryWorker : IAppSettingsSqlFactoryWorker
		{
			private readonly IEfStateService efStateService;

			public AppSettingsSqlFactoryWorker(IEfStateService efStateService)
			{
				this.efStateService = efStateService;
			}

			public async Task<FormattableString> GetSelectSqlAsync(string key)
			{
				Identifiers identifiers = await GetTableIdentifiersAsync();

				// The key becomes a quoted literal after its single quotes are doubled, so O'Brien
				// is written as 'O''Brien'.
				return
$@"
					SELECT {identifiers.Column_Value}
					FROM {identifiers.Table_AppSetting}
					WHERE {identifiers.Column_Key} = '{EscapeLiteral(key)}'";
			}

			public async Task<FormattableString> GetSelectCountSqlAsync(string key)
			{
				Identifiers identifiers = await GetTableIdentifiersAsync();

				return
$@"
					SELECT COUNT(*)
					FROM {identifiers.Table_AppSetting}
					WHERE {identifiers.Column_Key} = '{EscapeLiteral(key)}'";
			}

			public async Task<FormattableString> GetInsertSqlAsync(string key, string value)
			{
				Identifiers identifiers = await GetTableIdentifiersAsync();

				// Both timestamp columns get the same UTC moment, written to the millisecond and
				// cast so that Firebird reads it as a TIMESTAMP.
				string now = $"CAST('{DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}' AS TIMESTAMP)";

				// The id comes from HIBERNATE_SEQUENCE and the version starts at 1. The value is
				// placed into the statement as given, so the caller must pass it already in SQL
				// literal form.
				return
$@"
					INSERT INTO {identifiers.Table_AppSetting} (
						{identifiers.Column_Id},
						{identifiers.Column_Version},
						{identifiers.Column_LastSaved},
						{identifiers.Column_CreatedTime},
						{identifiers.Column_Key},
						{identifiers.Column_Value}
					)
					VALUES (
						NEXT VALUE FOR HIBERNATE_SEQUENCE,
						1,
						{now},
						{now},
						'{EscapeLiteral(key)}',
						{value}
					)";
			}

			public async Task<FormattableString> GetUpdateSqlAsync(string key, string value)
			{
				Identifiers identifiers = await GetTableIdentifiersAsync();

				return
$@"
					UPDATE {identifiers.Table_AppSetting}
					SET {identifiers.Column_Value} = {value}
					WHERE {identifiers.Column_Key} = '{EscapeLiteral(key)}'";
			}

			private static string? EscapeLiteral(string? text)
			{
				return text?.Replace("'", "''");
			}

			private async Task<Identifiers> GetTableIdentifiersAsync()
			{
				// When migrations have been applied, the APP_SETTING table with underscored column
				// names is used; otherwise the older APPSETTINGS layout is used.
				bool isH12Database = await efStateService.AnyMigrationAppliedAsync();

				return new Identifiers
				{
					Table_AppSetting = isH12Database ? "APP_SETTING" : "APPSETTINGS",
					Column_Id = isH12Database ? "ID" : "SETTING_ID",
					Column_Version = isH12Database ? "VERSION" : "VERSION",
					Column_LastSaved = isH12Database ? "LAST_SAVED" : "LASTSAVED",
					Column_CreatedTime = isH12Database ? "CREATED_TIME" : "CREATEDTIME",
					Column_Key = isH12Database ? "\"KEY\"" : "DBKEY",
					Column_Value = isH12Database ? "\"VALUE\"" : "DBVALUE"
				};
			}

			private class Identifiers
			{
				public string Table_AppSetting { get; set; }

				public string Column_Id { get; set; }

				public string Column_Version { get; set; }

				public string Column_LastSaved { get; set; }

				public string Column_CreatedTime { get; set; }

				public string Column_Key { get; set; }

				public string Column_Value { get; set; }
			}
		}
	}
}
