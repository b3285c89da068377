/*
 * Shows the result of importing a project. It lists the wizard's cameras, leaving out those whose
 * ApiMode is Focal, and lets each one pick from the project's site designer cameras.
 * InitiateCamera fills each camera's candidate list and default choice from the shared
 * ImportProjectState. NavigatedFrom copies the project's schedules into the wizard state and
 * writes each chosen site designer camera's settings onto its discovered camera, storing the
 * camera's prior configuration first so it can be restored. NavigateFromPageAsync instead restores
 * every listed camera and empties both the shared project state and the record of applied matches.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Extensions;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.SetupWizard.Private.Configure.Import
{
    internal class ImportProjectResultPageViewModel : ViewModelBase, IImportProjectPlugin
    {
        /// <summary>
        /// Maps a discovered camera's DeviceIdentifier to the site designer camera last applied to
        /// it, or to NullCamera after a revert; no entry means nothing was ever applied.
        /// ApplyChanges compares against it, so a repeated pass acts only on changed choices.
        /// </summary>
        private readonly Dictionary<Guid, SiteDesignerCamera> latestCameraMatches = new Dictionary<Guid, SiteDesignerCamera>();
        private readonly IRestoreConfigurationService restoreConfigurationService;
        /// <summary>
        /// Set by NavigateToPageAsync or NavigatedTo; the other methods dereference it, so one of
        /// those two must run first.
        /// </summary>
        private ImportProjectState projectState;

        public ImportProjectResultPageViewModel(IRestoreConfigurationService restoreConfigurationService)
        {
            this.restoreConfigurationService = restoreConfigurationService;
            Cameras = new List<IConfigureDiscoveredCamera>();
        }
        
        public ICommand SwitchPageCommand { get; set; }
        public ImportProjectPluginOrder ImportOrder => ImportProjectPluginOrder.ImportProjectResult;

        public IEnumerable<IConfigureDiscoveredCamera> Cameras
        {
            get => Get<IEnumerable<IConfigureDiscoveredCamera>>();
            set => Set(value);
        }

        public string ProjectName
        {
            get => Get<string>();
            set => Set(value);
        }

        public async Task<bool> NavigateFromPageAsync(ImportProjectState state)
        {
            await RemoveChangesAsync();
            return true;
        }

        public Task NavigateToPageAsync(SetupWizardState wizardState, ImportProjectState state)
        {
            projectState = state;

            // The filter is deferred, so each enumeration of Cameras re-reads CamerasToConfigure
            // as it is at that moment.
            Cameras = wizardState.CamerasToConfigure.Where(cam => cam.Camera.ApiMode != Telvonex.Net.ApiMode.Focal);
            ProjectName = projectState.ProjectName;

            return Task.CompletedTask;
        }

        public void NavigatedTo(SetupWizardState wizardState, ImportProjectState state)
        {
            projectState = state;
            
            // Unlike NavigateToPageAsync, this leaves ProjectName as it was.
            Cameras = wizardState.CamerasToConfigure.Where(cam => cam.Camera.ApiMode != Telvonex.Net.ApiMode.Focal);
        }

        public void NavigatedFrom(SetupWizardState state)
        {
            state.Schedules = projectState.Schedules;
            ApplyChanges();
        }

        /// <summary>
        /// Offers NullCamera followed by the project cameras with the same Model. If none match, it
        /// offers NullCamera followed by all project cameras and selects NullCamera.
        /// </summary>
        public void InitiateCamera(IConfigureDiscoveredCamera camera)
        {
            var camerasTemp =
                projectState.AllSiteDesignerCameras.Where(cam => cam.Model.Equals(camera.Model)).ToList();

            if (!camerasTemp.Any())
            {
                camerasTemp = new List<SiteDesignerCamera>(projectState.AllSiteDesignerCameras);
                camerasTemp.Insert(0, SiteDesignerCamera.NullCamera);
                camera.SiteDesignerCameras = camerasTemp;
                camera.SelectedSiteDesignerCamera = SiteDesignerCamera.NullCamera;
                return;
            }

            camerasTemp.Insert(0, SiteDesignerCamera.NullCamera);
            camera.SiteDesignerCameras = camerasTemp;
            // Selects a camera automatically only when there is exactly one model match. With one
            // match the count is 2 and that match is chosen; with two matches the count is 3 and
            // the choice stays NullCamera.
            camera.SelectedSiteDesignerCamera = camerasTemp.Count == 2
                ? camerasTemp.FirstOrDefault(cam => cam != SiteDesignerCamera.NullCamera)
                : SiteDesignerCamera.NullCamera;
        }

        private void ApplyChanges()
        {
            foreach (var discoveredCamera in Cameras)
            {
                ApplyChanges(discoveredCamera);
            }
        }
        
        private Task RemoveChangesAsync()
        {
            foreach (var configureCamera in Cameras)
            {
                restoreConfigurationService.Restore(configureCamera);
            }
            // Resets the shared state to the same empty values that the ImportProjectState
            // constructor sets.
            projectState.AllSiteDesignerCameras = new List<SiteDesignerCamera>();
            latestCameraMatches.Clear();
            projectState.ProjectName = string.Empty;
            projectState.Schedules = new Dictionary<string, WindowsClientApi.Services.RuleHandling.Schedule.ScheduleConfigurationDto>();
            return Task.CompletedTask;
        }

        /// <summary>
        /// On the first application of a real choice, it stores the original configuration and then
        /// applies the choice. Switching to NullCamera restores the original. Switching from
        /// NullCamera to a real choice stores again before applying. Switching between two real
        /// choices just applies the new one. An unchanged choice, or NullCamera with no entry, does
        /// nothing.
        /// </summary>
        private void ApplyChanges(IConfigureDiscoveredCamera discoveredCamera)
        {
            SiteDesignerCamera selectedCamera;
            var siteDesignerCamera = discoveredCamera.SelectedSiteDesignerCamera;
            latestCameraMatches.TryGetValue(discoveredCamera.Camera.DeviceIdentifier, out selectedCamera);

            if (selectedCamera == null)
            {
                if (siteDesignerCamera != SiteDesignerCamera.NullCamera)
                {
                    restoreConfigurationService.Store(discoveredCamera);
                    ApplySiteDesignerCamera(discoveredCamera);
                    latestCameraMatches.Add(discoveredCamera.Camera.DeviceIdentifier, siteDesignerCamera);
                }
            }
            else if (!siteDesignerCamera.Equals(selectedCamera))
            {
                if (siteDesignerCamera != SiteDesignerCamera.NullCamera || selectedCamera != SiteDesignerCamera.NullCamera)
                {
                    if (siteDesignerCamera == SiteDesignerCamera.NullCamera)
                    {
                        restoreConfigurationService.Restore(discoveredCamera);
                        latestCameraMatches[discoveredCamera.Camera.DeviceIdentifier] = SiteDesignerCamera.NullCamera;
                    }
                    else
                    {
                        // Stores only when coming back from NullCamera, when the camera holds its
                        // restored configuration. Between two real choices no Store call is made,
                        // so the camera is not stored in its already changed form.
                        if(selectedCamera == SiteDesignerCamera.NullCamera)
                            restoreConfigurationService.Store(discoveredCamera);
                        ApplySiteDesignerCamera(discoveredCamera);
                        latestCameraMatches[discoveredCamera.Camera.DeviceIdentifier] = siteDesignerCamera;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the selected site designer camera's settings onto the discovered camera. The
        /// display name is replaced only when the site designer name is non-empty.
        /// </summary>
        private static void ApplySiteDesignerCamera(IConfigureDiscoveredCamera camera)
        {
            if (!string.IsNullOrEmpty(camera.SelectedSiteDesignerCamera.Name))
            {
                camera.DisplayName = (CameraDisplayName)camera.SelectedSiteDesignerCamera.Name;
            }
            // Keeps only the Days value, written as an invariant-culture integer string: for
            // example, 30 becomes "30".
            camera.RetentionTimeString = camera.SelectedSiteDesignerCamera.RetentionTime.Days.ToString(CultureInfo.InvariantCulture);
            camera.RecordingTypes = camera.SelectedSiteDesignerCamera.RecordingTypes;
            camera.Description = camera.SelectedSiteDesignerCamera.Description;
            // The recording profile combines the camera's own ServerId with the resolution,
            // compression, frame rate and audio setting of the site designer camera.
            camera.RecordingProfileParameters = new RecordingProfileParametersDto((Guid)camera.Camera.ServerId,camera.SelectedSiteDesignerCamera.Resolution,camera.SelectedSiteDesignerCamera.Compression,camera.SelectedSiteDesignerCamera.FrameRate,camera.SelectedSiteDesignerCamera.UseAudio);
        }
    }
}
