using WixToolset.Dtf.WindowsInstaller;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    /// <summary>
    /// Handles uninstallation of PostgreSQL server, clean removal of data and configuration.
    /// </summary>
    internal sealed class PostgreSqlUninstall : PostgreSqlBase, IPostgreSqlUninstall
    {
        /// <summary>
        /// Removes the service and the application data folder, including the database data and the
        /// info file.
        /// </summary>
        public PostgreSqlUninstall(ISessionWrapper sessionWrapper) : base(sessionWrapper)
        {
        }

        /// <summary>
        /// It uninstalls PostgreSQL.
        /// </summary>
        /// <returns>Result of the custom action. It will return Error if an error has occured, otherwise Success.</returns>
        public ActionResult UninstallPostgreSql()
        {
            Log("Uninstalling PostgreSQL");

            string postgreSqlServiceName = PostgreSqlServiceName;
            string postgreSqlAppDataPath = PostgreSqlAppDataPath;

            // Any removal failure makes the whole action fail.
            if (!TryRemovePostgreSql(postgreSqlServiceName, postgreSqlAppDataPath))
            {
                return ActionResult.Failure;
            }

            return ActionResult.Success;
        }
    }
}
