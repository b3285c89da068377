using System.Collections.Generic;
using System.IO;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.IO;
using CA.Core.Localization;
using CA.Core.Text;
using Client.Application.ApplicationWindow;
using Client.Application.Help.Private;
using Client.Application.Workspace;
using Client.Properties;

namespace Client.Application.Help
{
    /// <summary>
    /// Specialization of the help system in order to support the camera management application.
    /// </summary>
    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmHelpSettings : IHelpSettings
    {
        /// <summary>
        /// The folder name is appended to both the localized resource path and the fallback path.
        /// </summary>
        private const string HelpFolderName = "help";
        private const string DefaultAcmPage = "intro.html";
        private const string AcmContentsFile = @"contents.xml";
        private const string CommonResourcesFolder = "_common_resources";
        private readonly IServerInformationService serverInformationService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly ILocalizedPathService localizedPathService;
        private readonly IDirectoryUtilities directoryUtilities;
        private readonly IProductInformation productInformation;

        public AcmHelpSettings(IServerInformationService serverInformationService, ISelectedWorkspaceService selectedWorkspaceService, ILocalizedPathService localizedPathService, IDirectoryUtilities directoryUtilities, IProductInformation productInformation)
        {
            this.serverInformationService = serverInformationService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.localizedPathService = localizedPathService;
            this.directoryUtilities = directoryUtilities;
            this.productInformation = productInformation;
        }
        /// <summary>
        /// Gets the string representing the title of the help.
        /// </summary>
        /// <value>
        /// The string representing the title of the Help.
        /// </value>
        public string HelpTitle
        {
            // The product name fills the placeholder in the localized help title.
            get { return Format.Text(Resources.Help_Title, productInformation.ProductName); }
        }

        /// <summary>
        /// Gets the collection that associate a Controller View model with an help file.
        /// </summary>
        /// <value>
        /// The Controller View model types and help file names.
        /// </value>
        public IDictionary<System.Type, string> Files
        {
            get { return AcmHelpNames.Files; }
        }

        /// <summary>
        /// Gets the collection that associate a Controller url with an help file.
        /// </summary>
        /// <value>
        /// The Controller url and help file names.
        /// </value>
        public IDictionary<string, string> Links
        {
            get { return AcmHelpNames.Links; }
        }

        /// <summary>
        /// Gets the help path.
        /// </summary>
        /// <value>
        /// The help path.
        /// </value>
        public string HelpPath
        {
            get { return GetHelpPath(); }
        }

        /// <summary>
        /// Gets the common resources path.
        /// </summary>
        /// <value>
        /// The common resources path.
        /// </value>
        public string CommonResourcesPath
        {
            // Shared help assets are read from the application directory and do not depend on the
            // language, unlike HelpPath.
            get { return Path.Combine(SettingsService.Get<ILocations>().ApplicationAssemblyDirectory, CommonResourcesFolder); }
        }

        /// <summary>
        /// Gets the default page.
        /// </summary>
        /// <value>
        /// The default page.
        /// </value>
        public string DefaultPage
        {
            get { return DefaultAcmPage; }
        }

        /// <summary>
        /// Gets the name of the contents file.
        /// </summary>
        /// <value>
        /// The name of the contents file.
        /// </value>
        public string ContentsFileName
        {
            get { return AcmContentsFile; }
        }

        /// <summary>
        /// Before any server is known, this always returns the log-on page. After that it returns
        /// the page mapped to the selected workspace, or the intro page for workspaces without a
        /// mapping.
        /// </summary>
        public string FindCurrentWorkspaceSection()
        {
            if (!serverInformationService.HasAnyServer)
            {
                Log.Info("ControlEvent - Display help for log on control");
                return AcmHelpNames.LogOnPage;
            }

            // SelectedWorkspace is used without a null check, so a workspace is assumed to be
            // selected once a server exists.
            IWorkspaceControlViewModel currentWorkspace = selectedWorkspaceService.SelectedWorkspace;

            if (AcmHelpNames.Workspaces.TryGetValue(currentWorkspace.Identifier, out string workspace))
            {
                Log.Info("ControlEvent - Display help for workspace {0}", currentWorkspace.Identifier);
                return workspace;
            }

            return DefaultPage;
        }

        public bool IsMainWindow(object value)
        {
            return value is AcmMainWindow;
        }

        /// <summary>
        /// Uses the localized help folder only if it exists on disk, and otherwise the fallback
        /// language folder. The fallback path itself is not checked.
        /// </summary>
        private string GetHelpPath()
        {
            string resourcePath = Path.Combine(localizedPathService.ResourcePath, HelpFolderName);
            string fallbackPath = Path.Combine(localizedPathService.FallbackResourcePath, HelpFolderName);

            return directoryUtilities.DirectoryExists(resourcePath)
                ? resourcePath
                : fallbackPath;
        }
    }
}
