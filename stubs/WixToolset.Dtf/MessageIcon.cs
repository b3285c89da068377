// Stand-in for WixToolset.Dtf.WindowsInstaller.MessageIcon (the MB_ICON* flags).
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum MessageIcon
    {
        None = 0,
        Error = 0x10,
        Question = 0x20,
        Warning = 0x30,
        Information = 0x40,
    }
}
