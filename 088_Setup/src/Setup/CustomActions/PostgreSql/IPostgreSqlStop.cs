using WixToolset.Dtf.WindowsInstaller;

namespace Setup.CustomActions.PostgreSql
{
    internal interface IPostgreSqlStop
    {
        ActionResult Stop();
    }
}
