// Stand-in for WixToolset.Dtf.WindowsInstaller.MessageResult (the dialog button pressed; None: no UI).
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum MessageResult
    {
        Error = -1,
        None = 0,
        OK = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
    }
}
