/*
 * Contract for running an installer file and returning its exit code.
 */
namespace ClientService
{
    public interface IClientInstaller
    {
        int Run(string filePath, string arguments, bool isMsi);
    }
}
