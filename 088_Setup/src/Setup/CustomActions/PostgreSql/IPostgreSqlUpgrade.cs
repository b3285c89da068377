using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    internal interface IPostgreSqlUpgrade
    {
        ActionResult UpgradePostgreSql();
    }
}
