/*
 * Defines the ordered pages for importing a project into the wizard. Each plugin gets a
 * page-switch command, reports its ImportOrder, and takes part in navigation through async and
 * synchronous calls.
 */
namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import {
    using System.Threading.Tasks;
    using System.Windows.Input;

    internal enum ImportProjectPluginOrder {
        ImportProject = 0,
        ImportProjectResult = 1,
    }

    internal interface IImportProjectPlugin {
        ICommand SwitchPageCommand { get; set; }
        ImportProjectPluginOrder ImportOrder { get; }
        /// <summary>
        /// The only navigation member that returns a result: a bool task, produced from the import
        /// state when the page is left.
        /// </summary>
        Task<bool> NavigateFromPageAsync(ImportProjectState state);
        Task NavigateToPageAsync(SetupWizardState wizardState, ImportProjectState state);
        void NavigatedTo(SetupWizardState wizardState, ImportProjectState state);
        void NavigatedFrom(SetupWizardState state);
        void InitiateCamera(IConfigureDiscoveredCamera camera);
    }
}
