using WixToolset.Dtf.WindowsInstaller;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// Handles rollback of PostgreSQL server when installation fails.
    /// </summary>
    internal sealed class PostgreSqlRollback : PostgreSqlBase, IPostgreSqlRollback
    {
        /// <summary>
        /// Rollback reuses the same removal as uninstall, so a failed install is cleaned up like a
        /// normal uninstall.
        /// </summary>
        public PostgreSqlRollback(ISessionWrapper sessionWrapper) : base(sessionWrapper)
        {
        }

        /// <summary>
        /// It rolls back the PostgreSQL installation.
        /// </summary>
        /// <returns>Result of the custom action. It will return Error if an error has occured, otherwise Success.</returns>
        public ActionResult RollbackPostgreSql()
        {
            Log("Rolling back PostgreSQL");

            string postgreSqlServiceName = PostgreSqlServiceName;
            string postgreSqlAppDataPath = PostgreSqlAppDataPath;

            // Failure is returned if either the service or the application data folder could not
            // be removed.
            if (!TryRemovePostgreSql(postgreSqlServiceName, postgreSqlAppDataPath))
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }
}
