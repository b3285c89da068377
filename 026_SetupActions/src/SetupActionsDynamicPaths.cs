/*
 * Reports the installation path as the parent of ApplicationAssemblyPath; for example, C:\App\bin
 * gives C:\App.
 */
using AcsConfig.ApplicationSettings;

namespace SetupActions;

internal class SetupActionsDynamicPaths : DynamicPaths
{
    public override string InstallationPath
    {
        get
        {
            var directoryInfo = new DirectoryInfo(ApplicationAssemblyPath);
            return directoryInfo.Parent.FullName;
        }
    }
}
