/*
 * Exposes the base class's service stop as a custom action, mapping a true result from
 * TryStopPostgreSqlService to Success and false to Failure.
 */
using WixToolset.Dtf.WindowsInstaller;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.PostgreSql
{
    internal sealed class PostgreSqlStop : PostgreSqlBase, IPostgreSqlStop
    {
        public PostgreSqlStop(ISessionWrapper sessionWrapper) : base(sessionWrapper)
        {
        }

        public ActionResult Stop()
        {
            return TryStopPostgreSqlService() ? ActionResult.Success : ActionResult.Failure;
        }
    }
}
