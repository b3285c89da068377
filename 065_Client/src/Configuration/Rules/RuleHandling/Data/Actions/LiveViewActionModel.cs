/*
 * Holds the settings of a rule action that shows live video. The target is the triggering camera,
 * a chosen camera with an optional PTZ preset, or a view, plus an optional hotspot view and
 * whether to bring the window to front. For the description, camera and view names are looked up
 * in the camera and view cache services, which the constructor fetches from the service locator.
 * Clone and Copy build new instances through the same constructor and carry the selection over,
 * Clone keeping Id and Version and Copy clearing them.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.Data.Actions
{
    public class LiveViewActionModel : ActionModel
    {
        /// <summary>
        /// Both services are resolved once per instance in the constructor and used only by
        /// Description to turn ids into names.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;

        public LiveViewActionModel(int? id, int? version, ServerId serverId) : base(
            id, version, serverId, ActionType.ShowLiveView)
        {
            this.cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            this.viewCacheService = ServiceLocator.Get<IViewCacheService>();
            // New actions bring the window to front by default.
            BringToFront = true;
        }

        public string Title
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool UseTriggeredCamera
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int? CameraId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public int? ViewId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public bool BringToFront
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public Client.Configuration.Cameras.ViewSettings.Preset SelectedPtzPreset
        {
            get { return Get<Client.Configuration.Cameras.ViewSettings.Preset>(); }
            set { Set(value); }
        }

        public int? HotspotViewId
        {
            get { return Get<int?>(); }
            set { Set(value); }
        }

        public override string Description
        {
            get
            {
                var descriptionBuilder = new StringBuilder();

                // Only one main target is described: the triggered camera wins over CameraId, and
                // CameraId wins over ViewId, even when several are set.
                if (UseTriggeredCamera)
                {
                    // Resource texts pass through Regex.Unescape so that escape sequences written
                    // in them, such as \n, become real characters.
                    descriptionBuilder.Append(
                        Regex.Unescape(Client.Properties.Resources
                            .LiveViewAction_Description_WithGoToTriggeredCamera));
                }
                else if (CameraId.HasValue)
                {
                    // The lookup key combines CameraId with this action's ServerId. A camera not
                    // found in the cache is logged and adds no text.
                    var camera = this.cameraCacheService.FindCamera(new CameraId(CameraId, ServerId));

                    if (camera != null)
                    {
                        // The preset is named only if it is among the camera's PTZ presets. A
                        // preset missing from that list falls back to the plain camera text.
                        if (SelectedPtzPreset != null &&
                            camera.PtzPresets.Contains(SelectedPtzPreset))
                        {
                            string descriptionString =
                                Regex.Unescape(Client.Properties.Resources
                                    .LiveViewActionDO_Description_WithGoToCameraPtzPreset);

                            descriptionBuilder.Append(string.Format(CultureInfo.CurrentCulture,
                                descriptionString, camera.Name,
                                SelectedPtzPreset.Name));
                        }
                        else
                        {
                            descriptionBuilder.Append(string.Format(CultureInfo.CurrentCulture,
                                Regex.Unescape(Client.Properties.Resources
                                    .LiveViewActionDO_Description_WithGoToCamera),
                                camera.Name));
                        }
                    }
                    else
                    {
                        Log.Error("Failed to get camera by ID.");
                    }
                }
                else if (ViewId.HasValue)
                {
                    // A view not found in the cache is logged and adds no text for the main
                    // target.
                    var view = this.viewCacheService.FindView(new ViewId(ViewId.Value, ServerId));

                    if (view != null)
                    {
                        descriptionBuilder.Append(
                            string.Format(CultureInfo.CurrentCulture,
                                Regex.Unescape(Client.Properties.Resources
                                    .LiveViewActionDO_Description_WithGoToView),
                                view.Name));
                    }
                    else
                    {
                        Log.Error("Failed to get view by ID");
                    }
                }

                // The hotspot line does not depend on the main target and is added even when the
                // main target produced no text.
                if (HotspotViewId.HasValue)
                {
                    var hotspotView = viewCacheService.FindView(new ViewId(HotspotViewId.Value, ServerId));
                    if (hotspotView != null)
                    {
                        // A newline is inserted only when text already exists. For example, view 7
                        // found plus BringToFront gives the view line, a newline, then the
                        // bring-to-front line.
                        if (descriptionBuilder.Length > 0)
                        {
                            descriptionBuilder.Append(Environment.NewLine);
                        }

                        descriptionBuilder.Append(
                            string.Format(CultureInfo.CurrentCulture, Regex.Unescape(Client.Properties.Resources.ShowInHotspotInView),
                                          hotspotView.Name));
                    }
                    else
                    {
                        Log.Error("Failed to get hotspot view by ID");
                    }
                }

                if (BringToFront)
                {
                    if (descriptionBuilder.Length > 0)
                    {
                        descriptionBuilder.Append(Environment.NewLine);
                    }

                    descriptionBuilder.Append(Regex.Unescape(Client.Properties.Resources
                        .LiveViewActionDO_Description_BringToFront));
                }

                // If no target is set, or every lookup fails, and BringToFront is false, the
                // description is an empty string.
                return descriptionBuilder.ToString();
            }
        }

        public override bool IsValid
        {
            get { return true; }
        }

        public override object Clone()
        {
            // Clone keeps Id and Version, and the selected preset is assigned as it is rather than
            // cloned.
            return new LiveViewActionModel(Id, Version, ServerId)
            {
                UseTriggeredCamera = this.UseTriggeredCamera,
                CameraId = this.CameraId,
                ViewId = this.ViewId,
                BringToFront = this.BringToFront,
                SelectedPtzPreset = SelectedPtzPreset,
                HotspotViewId = this.HotspotViewId,
            };
        }

        public override object Copy()
        {
            // Copy passes null Id and Version but otherwise carries over the same selection as
            // Clone.
            return new LiveViewActionModel(null, null, ServerId)
            {
                UseTriggeredCamera = this.UseTriggeredCamera,
                CameraId = this.CameraId,
                ViewId = this.ViewId,
                BringToFront = this.BringToFront,
                SelectedPtzPreset = this.SelectedPtzPreset,
                HotspotViewId = this.HotspotViewId,
            };
        }
    }
}
