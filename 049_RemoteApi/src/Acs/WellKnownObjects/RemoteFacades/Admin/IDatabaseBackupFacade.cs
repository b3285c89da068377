/*
 * Declares one synchronous backup call that returns a dictionary of string keys to string values.
 */
namespace WindowsClientApi.Common.IpcRemoteFacades.DatabaseBackup
{
	using System.Collections.Generic;
	using System.ServiceModel;

	using WindowsClientApi.Common;

	public interface IDatabaseBackupFacade
	{
		IDictionary<string, string> BackupDatabases();
	}
}
