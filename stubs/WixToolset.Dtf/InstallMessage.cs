// Stand-in for WixToolset.Dtf.WindowsInstaller.InstallMessage (message type in the high byte, as in msi.h).
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum InstallMessage
    {
        FatalExit = 0x00000000,
        Error = 0x01000000,
        Warning = 0x02000000,
        User = 0x03000000,
        Info = 0x04000000,
    }
}
