/*
 * Chooses the ILocations implementation for the process. In debug builds whose assembly folder
 * lies inside a folder named src, it returns AcsDebugLocations with that folder's parent as
 * repository path; otherwise it returns AcsLocations with the same DynamicPaths and overrides.
 */
using System.IO;


using CA.Core.ApplicationSettings;

using CA.Core.Environments;

namespace AcsConfig.ApplicationSettings
{
    public static class AcsLocationsSelector
    {
        private const string Src = "src";

        public static ILocations GetAcsLocationsType(IProductInformation productInformation, string customDataPath = null, string customComponentInstallationPath = null)
        {
            var dynamicPaths = new DynamicPaths();

            // Release builds skip the folder walk, since && short-circuits.
            if (Build.IsDebug && TryGetDebugRepositoryPath(out var repositoryPath, dynamicPaths))
            {
                return new AcsDebugLocations(productInformation, dynamicPaths, customDataPath, customComponentInstallationPath, repositoryPath);
            }
            
            return new AcsLocations(productInformation, dynamicPaths, customDataPath, customComponentInstallationPath);
        }

        private static bool TryGetDebugRepositoryPath(out string repositoryPath, IDynamicPaths dynamicPaths)
        {
            // Walks up from the assembly folder to the first ancestor named exactly src
            // (case-sensitive); for C:\r\src\app\bin this returns C:\r.
            for (DirectoryInfo candidate = new DirectoryInfo(dynamicPaths.ApplicationAssemblyPath); candidate != null; candidate = candidate.Parent)
            {
                if (candidate.Name == Src)
                {
                    // A src folder with no parent ends the search with false instead of looking
                    // higher.
                    if (candidate.Parent == null)
                    {
                        break;
                    }

                    repositoryPath = candidate.Parent.FullName;
                    return true;
                }
            }

            repositoryPath = null;
            return false;
        }
    }
}
