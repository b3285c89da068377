/*
 * Writes a configuration sheet to a file path and returns an exit code.
 */
namespace SmartSearchCore.Libs.ServerConfigurationSheet
{
    public interface IServerConfigurationSheet
    {
        int Generate(string filePath);
    }
}
