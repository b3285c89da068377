/*
 * Runs the camera-configuration step of the setup wizard, hosting plugins sorted by Order and
 * tracking which one is selected. On forward entry it initiates every plugin, reconciles
 * CamerasToConfigure with SelectedCameras, and has each plugin set defaults for cameras that lack
 * them. The wizard state received on entry is kept in a field so that plugin switches can notify
 * both the old and the new plugin. Next is offered only once storages have loaded and a disk
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.UI.Wizard;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure
{
    internal class ConfigureCamerasViewModel : WizardPageViewModelBase<SetupWizardState>, IConfigureCamerasViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IStorageService storageService;
        private readonly Func<DiscoveredCamera, IConfigureDiscoveredCamera> configureDiscoveredCameraProvider;
        /// <summary>
        /// Null until ApplyWizardDataToPageAsync runs. Until then the SelectedPlugin setter sends
        /// no navigation calls, so the constructor's initial selection is announced there instead.
        /// </summary>
        private SetupWizardState state;

        public ConfigureCamerasViewModel(
            IEnumerable<IConfigureCamerasPlugin> plugins, 
            IDispatcherService dispatcherService,
            IStorageService storageService,
            Func<DiscoveredCamera,IConfigureDiscoveredCamera> configureDiscoveredCameraProvider)
        {
            this.dispatcherService = dispatcherService;
            this.storageService = storageService;
            this.configureDiscoveredCameraProvider = configureDiscoveredCameraProvider;

            this.Plugins = plugins.OrderBy(p => p.Order).ToList();
            this.SelectedPlugin = this.Plugins.FirstOrDefault();

            this.NextButtonText = WizardNextButtonText.Install;
        }

        public IEnumerable<IConfigureCamerasPlugin> Plugins { get; }

        public IConfigureCamerasPlugin SelectedPlugin
        {
            get => this.Get<IConfigureCamerasPlugin>();
            set
            {
                // The outgoing plugin is notified before the new value is stored, since afterwards
                // the getter returns the new one; reselecting the same plugin calls NavigatedFrom
                // and then NavigatedTo on it.
                if (this.state != null)
                {
                    this.SelectedPlugin?.NavigatedFrom(this.state);
                }

                this.Set(value);

                if (this.state != null && value != null)
                {
                    value.NavigatedTo(this.state);
                }
            }
        }

        public override string Title { get; } = string.Empty;

        public override bool CanNavigateToNext
        {
            get
            {
                // False while storages are loading or when no disk exists, so Next stays disabled
                // in both cases.
                return !this.storageService.IsLoadingStorages && this.storageService.Disks.Any();
            }
        }

        public override bool OnNavigatingToNext(SetupWizardState wizardState)
        {
            // Plugins are checked in display order: with A, B, C where B and C need attention, B
            // is selected and the wizard stays on this page.
            var pluginThatNeedsAttention = this.Plugins.FirstOrDefault(p => p.NeedsAttention);
            if (pluginThatNeedsAttention == null)
            {
                return true;
            }

            this.SelectedPlugin = pluginThatNeedsAttention;
            return false;
        }

        public override Task ApplyWizardDataToPageAsync(SetupWizardState wizardState, WizardDirection direction)
        {
            // Only forward arrival initiates plugins and reconciles cameras; returning from a
            // later page keeps the existing plugin state and camera settings.
            if (direction == WizardDirection.Forward)
            {
                foreach (var plugin in this.Plugins)
                {
                    plugin.Initiate(wizardState);
                }

                this.UpdateCamerasToConfigure(wizardState);
            }

            this.storageService.DisksChanged += this.StorageServiceOnDisksChanged;

            this.state = wizardState;

            this.SelectedPlugin?.NavigatedTo(wizardState);

            return TaskEx2.FromIsCompleted();
        }

        public override void AppendToWizardData(SetupWizardState wizardState, WizardDirection direction)
        {
            this.SelectedPlugin?.NavigatedFrom(wizardState);
            this.storageService.DisksChanged -= this.StorageServiceOnDisksChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            this.storageService.DisksChanged -= this.StorageServiceOnDisksChanged;
            
            foreach (var plugin in this.Plugins)
            {
                plugin.Uninitiate(this.state);
            }
        }

        private void UpdateCamerasToConfigure(SetupWizardState wizardState)
        {
            // Stale entries go first, then new cameras are added, and only then are defaults
            // applied, so the defaults reach the newly added cameras.
            RemoveOldCameras(wizardState);
            this.AddNewCameras(wizardState);
            this.SetDefaultValues(wizardState);
        }

        private void AddNewCameras(SetupWizardState wizardState)
        {
            foreach (var camera in wizardState.SelectedCameras)
            {
                // Entries are matched by == on the discovered camera and reused, so earlier edits
                // survive going back to camera selection and forward again.
                var configureDiscoveredCamera =
                    wizardState.CamerasToConfigure.FirstOrDefault(c => c.Camera == camera);

                if (configureDiscoveredCamera == null)
                {
                    configureDiscoveredCamera = this.configureDiscoveredCameraProvider(camera);

                    wizardState.CamerasToConfigure.Add(configureDiscoveredCamera);
                }

                // Only a camera known to be unprotected gets the wizard-wide password; a null or
                // true flag leaves the entry's password unchanged.
                if (camera.IsPasswordProtected.HasValue)
                {
                    if (!camera.IsPasswordProtected.Value)
                    {
                        configureDiscoveredCamera.Password = wizardState.Password;
                    }
                }
            }
        }

        private static void RemoveOldCameras(SetupWizardState wizardState)
        {
            // Iterates a snapshot, since removing from the collection while enumerating it
            // directly would invalidate the enumerator.
            foreach (var configureDiscoveredCamera in wizardState.CamerasToConfigure.ToList())
            {
                if (!wizardState.SelectedCameras.Contains(configureDiscoveredCamera.Camera))
                {
                    wizardState.CamerasToConfigure.Remove(configureDiscoveredCamera);
                }
            }
        }

        private void SetDefaultValues(SetupWizardState wizardState)
        {
            var configureDiscoveredCameras =
                wizardState.CamerasToConfigure.Where(c => !c.IsDefaultValuesSet).ToList();
            
            foreach (var configureDiscoveredCamera in configureDiscoveredCameras)
            {
                foreach (var plugin in this.Plugins)
                {
                    plugin.InitiateCamera(configureDiscoveredCamera);
                }

                // Once a camera is marked, later forward passes skip it, so plugin defaults never
                // overwrite values already set.
                configureDiscoveredCamera.IsDefaultValuesSet = true;
            }
        }

        private void StorageServiceOnDisksChanged(object sender, EventArgs e)
        {
            // Marshals InvalidateRequerySuggested to the UI thread so WPF commands re-query their
            // CanExecute state after the disk list changes.
            this.dispatcherService.DispatchOnUIThread(() => CommandManager.InvalidateRequerySuggested());
        }
    }
}
