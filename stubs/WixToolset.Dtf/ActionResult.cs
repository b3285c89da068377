// Stand-in for WixToolset.Dtf.WindowsInstaller.ActionResult (values as Windows Installer reads them).
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum ActionResult
    {
        Success = 0,
        UserExit = 1,
        Failure = 2,
        Suspend = 3,
        NotExecuted = 4,
    }
}
