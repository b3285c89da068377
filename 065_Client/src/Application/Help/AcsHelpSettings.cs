/*
 * Supplies the help system's settings: a title built from the product name, page and link maps
 * taken from AcsHelpNames, fixed names for the default page and contents file, and the folders
 * that help content is read from. HelpPath prefers a help folder under the localized resource path
 * and switches to the same folder under the fallback resource path when the localized one is
 * missing. The common resources folder is located beside the application assembly through the
 * settings service, not through the injected services.
 */
using System.Collections.Generic;
using System.IO;
using Telvonex.Core.DependencyInjection;
using CA.Core.ApplicationSettings;
using CA.Core.IO;
using CA.Core.Localization;
using CA.Core.Text;
using Client.Application.Help.Private;
using Client.Properties;

namespace Client.Application.Help
{
    [SingleInstance]
    [Telvonex.Core.DependencyInjection.AcsOnly]
    public class AcsHelpSettings : IHelpSettings
    {
        private const string HelpFolderName = "help";
        private const string DefaultAcsPage = "intro.html";
        private const string AcsContentsFile = "contents.xml";
        private const string CommonResourcesFolder = "_common_resources";

        private readonly ILocalizedPathService localizedPathService;
        private readonly IDirectoryUtilities directoryUtilities;
        private readonly IProductInformation productInformation;

        #region Implementation of IHelpSettings

        public AcsHelpSettings(ILocalizedPathService localizedPathService, IDirectoryUtilities directoryUtilities, IProductInformation productInformation)
        {
            this.localizedPathService = localizedPathService;
            this.directoryUtilities = directoryUtilities;
            this.productInformation = productInformation;
        }

        public string HelpTitle => Format.Text(Resources.Help_Title, productInformation.ProductName);

        public IDictionary<System.Type, string> Files => AcsHelpNames.Files;

        public IDictionary<string, string> Links => AcsHelpNames.Links;

        /// <summary>
        /// Not cached, so each read runs GetHelpPath again, including its directory check.
        /// </summary>
        public string HelpPath => GetHelpPath();

        public string CommonResourcesPath =>
            Path.Combine(SettingsService.Get<ILocations>().ApplicationAssemblyDirectory, CommonResourcesFolder);

        public string DefaultPage => DefaultAcsPage;

        public string ContentsFileName => AcsContentsFile;

        private string GetHelpPath()
        {
            var path = Path.Combine(localizedPathService.ResourcePath, HelpFolderName);
            var fallbackPath = Path.Combine(localizedPathService.FallbackResourcePath, HelpFolderName);

            // If the current language does not exist, fall back to the fallback resource path
            if (!directoryUtilities.DirectoryExists(path))
            {
                // Only the localized folder is checked for existence; the fallback path is
                // returned without its own check.
                return fallbackPath;
            }
            
            return path;
        }

        #endregion
    }
}
