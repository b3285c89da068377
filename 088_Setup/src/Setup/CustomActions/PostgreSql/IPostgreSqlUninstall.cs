using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    internal interface IPostgreSqlUninstall
    {
        ActionResult UninstallPostgreSql();
    }
}
