using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    internal interface IPostgreSqlRollback
    {
        ActionResult RollbackPostgreSql();
    }
}
