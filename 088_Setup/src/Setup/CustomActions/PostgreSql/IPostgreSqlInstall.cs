using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    internal interface IPostgreSqlInstall
    {
        ActionResult InitializePostgreSql();
    }
}
