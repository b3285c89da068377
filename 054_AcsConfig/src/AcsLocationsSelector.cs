/*
 * Returns a locations object chosen by the build flag: AcsDebugLocations for debug builds,
 * otherwise AcsLocations, each given the same product information, a new DynamicPaths and the
 * optional custom data and component installation paths.
 */
using CA.Core.ApplicationSettings;
using AcsConfig.ApplicationSettings;
using JetBrains.Annotations;

namespace AcsConfig
{
    [PublicAPI]
    public static class AcsLocationsSelector
    {
        public static ILocations GetAcsLocationsType(
            IProductInformation productInformation, 
            bool isBuildDebug,
            string customDataPath=null,
            string customComponentInstallationPath = null)
        {
            // A new DynamicPaths is created on each call and passed to whichever locations object
            // is returned.
            DynamicPaths dynamicPaths = new DynamicPaths();

            if (isBuildDebug)
            {
                return new AcsDebugLocations(productInformation, dynamicPaths, customDataPath, customComponentInstallationPath);
            }
            else
            {
                return new AcsLocations(productInformation, dynamicPaths, customDataPath, customComponentInstallationPath);
            }
        }
    }
}
