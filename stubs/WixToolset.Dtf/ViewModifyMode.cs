// Stand-in for WixToolset.Dtf.WindowsInstaller.ViewModifyMode.
namespace WixToolset.Dtf.WindowsInstaller
{
    public enum ViewModifyMode
    {
        Insert = 1,
        InsertTemporary = 7,
    }
}
