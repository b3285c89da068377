namespace SmartSearchCore.Libs.Uninstall
{
    /// <summary>
    /// Removes the component and returns an exit code from ExitCodes.
    /// </summary>
    public interface IUninstaller
    {
        int Uninstall();
    }
}
