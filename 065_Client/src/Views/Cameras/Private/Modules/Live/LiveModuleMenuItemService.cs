/*
 * Builds and holds the context-menu items for a camera's live module: a mechanical PTZ toggle, an
 * item enabled by IsPtz, a presets submenu and a focus-tool entry. SetOwner binds the service to a
 * live module view model, subscribes to the camera's Updated event and builds the list at once.
 * Each camera update then rebuilds the whole list under a lock on that list and raises
 * MenuItemsUpdated. GetMenuItems hands out a copy taken under the same lock. Enable checks run
 * lazily through IsPtz and IsRunning against the current owner, so after UnsetOwner the PTZ,
 * preset and focus items report disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Configuration.Cameras.ViewSettings;
using CA.Core.Text;
using Client.LiveView.Ptz;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.Views.Settings;

namespace Client.Views.Cameras.Private.Modules.Live
{
    public class LiveModuleMenuItemService : ILiveModuleMenuItemService
    {
        private readonly IPtzCommandService ptzCommandService;
        private readonly ILiveViewUserSettings liveViewUserSettings;
        private readonly IViewService viewService;
        private readonly Func<CameraModel, FocusToolWindowViewModel> focusToolProvider;
        private CameraModel camera;
        private CameraViewFrame cameraViewFrame;
        private ILiveModuleViewModel liveModuleViewModel;
        /// <summary>
        /// Created once in the constructor and never replaced, because the list itself is the lock
        /// object shared by GetMenuItems and CreateMenuItems.
        /// </summary>
        private IList<MenuItemViewModel> menuItems;

        public LiveModuleMenuItemService(IPtzCommandService ptzCommandService, ILiveViewUserSettings liveViewUserSettings, IViewService viewService, Func<CameraModel, FocusToolWindowViewModel> focusToolProvider)
        {
            this.ptzCommandService = ptzCommandService;
            this.liveViewUserSettings = liveViewUserSettings;
            this.viewService = viewService;
            this.focusToolProvider = focusToolProvider;
            this.menuItems = new List<MenuItemViewModel>();
        }

        public event EventHandler<EventArgs> MenuItemsUpdated;

        public IList<MenuItemViewModel> GetMenuItems()
        {
            lock (this.menuItems)
            {
                // Returns a snapshot, so a caller enumerating it is unaffected by a rebuild
                // running on another thread.
                return this.menuItems.ToList();
            }
        }

        public void SetOwner(ILiveModuleViewModel viewModel)
        {
            this.liveModuleViewModel = viewModel;
            this.camera = viewModel.CameraViewFrame.Camera;
            this.cameraViewFrame = viewModel.CameraViewFrame;
            // camera and cameraViewFrame stay null until this point, so SetOwner must run before
            // UnsetOwner or any rebuild.
            this.camera.Updated += this.OnCameraUpdated;
            // Builds immediately instead of waiting for the first Updated event.
            this.OnCameraUpdated(this, null);
        }

        public void UnsetOwner()
        {
            // Only the owner is cleared; camera, frame and the built items stay, and the null
            // owner makes IsPtz and IsRunning return false.
            this.camera.Updated -= this.OnCameraUpdated;
            this.liveModuleViewModel = null;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            this.CreateMenuItems();
        }

        private void CreateMenuItems()
        {
            lock (this.menuItems)
            {
                this.menuItems.Clear();
                this.menuItems.Add(
                    new MenuItemViewModel(
                        Client.Properties.Resources.Views_UseMechanicalPtz,
                        o => { this.cameraViewFrame.IsMechanicalPtzUsed = !this.cameraViewFrame.IsMechanicalPtzUsed; },
                        o => this.IsPtz())
                    {
                        // Read each time the menu asks, so the check mark follows the frame's
                        // current value, not the value at build time.
                        IsCheckedFunc = () =>
                        {
                            return this.cameraViewFrame.IsMechanicalPtzUsed;
                        }
                    });

                this.menuItems.Add(new MenuItemViewModel(o => this.IsPtz()));
                // The presets submenu is rebuilt from the camera's current PtzPresets on every
                // update.
                this.menuItems.Add(this.AddPresetsMenuItems());

                this.menuItems.Add(
                    new MenuItemViewModel(
                        Client.Properties.Resources.Views_SetFocus,
                        o => this.viewService.Show<FocusToolWindow>(this.liveModuleViewModel, this.focusToolProvider(this.camera)),
                        o => this.IsRunning() && this.liveModuleViewModel?.IsEnabled == true && this.camera.Capabilities.HasFocus));
            }

            this.MenuItemsUpdated?.Invoke(this, null);
        }

        private MenuItemViewModel AddPresetsMenuItems()
        {
            var parent = new MenuItemViewModel(Client.Properties.Resources.Views_Presets);
            // Numbering starts at 1; presets "Gate" and "Door" become "1. Gate" and "2. Door".
            var presetCounter = 0;
            foreach (var preset in this.camera.PtzPresets)
            {
                presetCounter++;
                parent.Items.Add(
                    new MenuItemViewModel(
                        $"{presetCounter}. {FormatPresetName(preset.Name?.EncodeFromUnicodeToUtf8())}",
                        o => this.ptzCommandService.GotoPreset(this.camera, preset.Name, preset.Token, true),
                        o => this.IsPtz()));
            }

            parent.Items.Add(new MenuItemViewModel(o => this.IsPtz()));
            parent.Items.Add(new MenuItemViewModel(Client.Properties.Resources.LiveView_Tools_RefreshPtzPresets, o => this.ptzCommandService.RefreshPresets(this.camera), o => this.IsPtz()));

            return parent;
        }

        private bool IsPtz()
        {
            // All four conditions must hold: owner set and enabled, camera has PTZ, user has PTZ
            // access, and the stream is running.
            return this.liveModuleViewModel?.IsEnabled == true
                   && this.camera.Capabilities.HasPtz
                   && this.camera.UserPrivileges.HasPtzAccess
                   && this.IsRunning();
        }

        private bool IsRunning()
        {
            return this.liveModuleViewModel?.StreamController != null && this.liveModuleViewModel?.StreamController?.GraphState == Telvonex.MediaEngine.Streaming.Data.FilterGraphState.Running;
        }

        private static string FormatPresetName(string presetName)
        {
            if (string.IsNullOrEmpty(presetName))
            {
                return string.Empty;
            }

            // In WPF menu headers an underscore marks the access key, so doubling it shows a
            // literal one: "Gate_1" becomes "Gate__1" and is displayed as "Gate_1".
            return presetName.Replace("_", "__");
        }
    }
}
