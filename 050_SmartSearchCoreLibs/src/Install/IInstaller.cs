/*
 * Performs a full installation and returns an exit code from ExitCodes.
 */
namespace SmartSearchCore.Libs.Install
{
    public interface IInstaller
    {
        int Install();
    }
}
