/*
 * Hosts the project import plugins as one page of the camera configuration wizard, in ImportOrder
 * order, and forwards wizard navigation and camera set-up to whichever plugin is current. All
 * plugins share one ImportProjectState, so a project loaded by one plugin is visible to the next.
 * Each plugin's SwitchPageCommand runs SwitchPageAsync, which moves on only after the current
 * plugin's NavigateFromPageAsync returns true. SiteDesignerProject holds a parsed project whose
 * fields are copied into that shared state.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using Client.Themes;
using WindowsClientApi.Services.RuleHandling.Schedule;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    internal class ImportViewModel : CameraConfigurePluginBase
    {
        private readonly ImportProjectState projectState;
        private SetupWizardState wizardState;

        public override string Title { get; } = Resources.ImportViewModel_Title_Import_Project;
        public override CameraConfigurePluginOrder Order { get; } = CameraConfigurePluginOrder.Import;
        public override ImageSource TitleImageSource { get; } = ThemeImageConstants.Import;

        public ImportViewModel(IEnumerable<IImportProjectPlugin> plugins)
        {
            // Sorted once; the first plugin in this order starts as current, and every plugin gets
            // a switch command bound to this host.
            ImportPlugins = plugins.OrderBy(p => p.ImportOrder).ToList();
            foreach (IImportProjectPlugin plugin in ImportPlugins)
            {
                plugin.SwitchPageCommand = new RelayCommandAsync(SwitchPageAsync);
            }
            CurrentImportPlugin = ImportPlugins.FirstOrDefault();
            projectState = new ImportProjectState();
        }

        public IEnumerable<IImportProjectPlugin> ImportPlugins { get; }

        public IImportProjectPlugin CurrentImportPlugin
        {
            get => Get<IImportProjectPlugin>();
            set => Set(value);
        }

        public override void NavigatedTo(SetupWizardState state)
        {
            // Kept so SwitchPageAsync can pass it to the next plugin.
            wizardState = state;
            CurrentImportPlugin.NavigatedTo(state, projectState);
        }

        public override void NavigatedFrom(SetupWizardState state)
        {
            CurrentImportPlugin.NavigatedFrom(state);
        }

        public override void InitiateCamera(IConfigureDiscoveredCamera camera)
        {
            CurrentImportPlugin.InitiateCamera(camera);
        }
        public async Task SwitchPageAsync()
        {
            if (await CurrentImportPlugin.NavigateFromPageAsync(projectState))
            {
                // Picks the first plugin in order that is not current: with two plugins this
                // toggles, and with A, B, C and B current it returns A.
                IImportProjectPlugin nextImportPlugin = ImportPlugins.FirstOrDefault(p => p != CurrentImportPlugin);
                if(nextImportPlugin != null)
                {
                    // The next plugin receives its state before it becomes current, so it is ready
                    // when shown.
                    await nextImportPlugin.NavigateToPageAsync(wizardState, projectState);
                    CurrentImportPlugin = nextImportPlugin;
                }
            }
        }
    }

    /// <summary>
    /// Site Designer specific project
    /// </summary>
    public class SiteDesignerProject
    {
        /// <summary>
        /// Cameras
        /// </summary>
        public IEnumerable<SiteDesignerCamera> SiteDesignerCameras { get; set; }

        /// <summary>
        /// Name of the project
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// Schedules
        /// </summary>
        public IDictionary<string, ScheduleConfigurationDto> Schedules { get; set; }
    }
}
