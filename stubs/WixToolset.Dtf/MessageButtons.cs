// Stand-in for WixToolset.Dtf.WindowsInstaller.MessageButtons (the MB_* button flags).
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum MessageButtons
    {
        OK = 0,
        OKCancel = 1,
        AbortRetryIgnore = 2,
        YesNoCancel = 3,
        YesNo = 4,
        RetryCancel = 5,
    }
}
