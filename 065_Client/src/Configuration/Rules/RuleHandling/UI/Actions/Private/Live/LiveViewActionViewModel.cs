/*
 * Edits a live-view rule action that can show a camera with an optional PTZ preset, show a view,
 * or use the triggering camera, and can also open a hotspot view and bring the client to the
 * front. Initialization loads this server's cameras the user can access and the server's views,
 * marking grid views that contain a hotspot frame as hotspot candidates. It then restores
 * selections from the edited model or a default camera and derives the Is…Selected flags from
 * them. Selection setters keep the PTZ preset list in step with the camera, and they re-raise the
 * view and hotspot properties so the registered validators recheck that both do not name the same
 * view. TryGetAndValidateAsync checks the picks in order, then writes only the chosen options into
 * the model and clears the rest.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Live
{
    internal class LiveViewActionViewModel : StandardSelectableActionViewModelBase
    {
        private readonly IViewService viewService;

        private readonly ICameraCacheService cameraCacheService;

        private readonly IViewCacheService viewCacheService;

        public IConcurrentObservableCollection<CameraModel> Cameras { get; } = new ConcurrentObservableCollection<CameraModel>();

        public IConcurrentObservableCollection<ViewRepresentation> Views { get; } = new ConcurrentObservableCollection<ViewRepresentation>();

        public IConcurrentObservableCollection<ViewRepresentation> HotspotViews { get; } = new ConcurrentObservableCollection<ViewRepresentation>();

        public IConcurrentObservableCollection<Preset> PtzPresets { get; } = new ConcurrentObservableCollection<Preset>();

        public LiveViewActionModel LiveViewActionModel
        {
            get
            {
                return Get<LiveViewActionModel>();
            }
            set
            {
                Set(value);
            }
        }

        public CameraModel? SelectedCamera
        {
            get
            {
                return Get<CameraModel>();
            }
            // Replacing the camera swaps the preset list for that camera's presets, or empties it
            // for null; SelectedPtzPreset itself is not reset here.
            set
            {
                Set(value);
                PtzPresets.Clear();
                if (value != null)
                {
                    PtzPresets.AddRange(value.PtzPresets);
                }
            }
        }

        public ViewRepresentation? SelectedView
        {
            get
            {
                return Get<ViewRepresentation>();
            }
            // Changing either view selection re-raises both properties, so the validator on the
            // other field also reruns the self-reference check.
            set
            {
                Set(value);
                RevalidateViewAndHotspotSelection();
            }
        }

        public Preset? SelectedPtzPreset
        {
            get
            {
                return Get<Preset>();
            }
            set
            {
                Set(value);
            }
        }

        public ViewRepresentation? SelectedHotspotView
        {
            get
            {
                return Get<ViewRepresentation>();
            }
            set
            {
                Set(value);
                RevalidateViewAndHotspotSelection();
            }
        }

        public bool IsCameraSelected
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Stored directly on the model rather than in view-model state, so it is saved with the
        /// action without a write-back step.
        /// </summary>
        public bool UseTriggeredCamera
        {
            get
            {
                return LiveViewActionModel.UseTriggeredCamera;
            }
            set
            {
                if (LiveViewActionModel != null)
                {
                    LiveViewActionModel.UseTriggeredCamera = value;
                }
                OnPropertyChanged("UseTriggeredCamera");
            }
        }

        public bool IsViewSelected
        {
            get
            {
                return Get<bool>();
            }
            // The view and hotspot toggles also re-raise the selections, because the
            // self-reference rule only applies while both toggles are on.
            set
            {
                Set(value);
                RevalidateViewAndHotspotSelection();
            }
        }

        public bool IsHotspotViewSelected
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
                RevalidateViewAndHotspotSelection();
            }
        }

        public bool IsNoActionSelected
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public bool IsPtzPresetSelected
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        public bool IsLiveAlertTabSelected
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }

        /// <summary>
        /// Kept on the model like UseTriggeredCamera. It counts as a valid choice on its own,
        /// letting "no action" pass validation.
        /// </summary>
        public bool IsBringToFront
        {
            get
            {
                return LiveViewActionModel.BringToFront;
            }
            set
            {
                if (LiveViewActionModel != null)
                {
                    LiveViewActionModel.BringToFront = value;
                }
                OnPropertyChanged("IsBringToFront");
            }
        }

        public LiveViewActionViewModel(IViewService viewService, ICameraCacheService cameraCacheService, IViewCacheService viewCacheService)
            : base(Resources.SelectActionsDialog_LiveVeiw, Resources.SelectActionsDialog_LiveVeiw, Resources.SelectActionsDialog_LiveViewActionDescription, ActionType.View, "live_view", UserInteractionTelemetryResources.LiveView, "create-live-view-actions")
        {
            this.viewService = viewService;
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            // Both view fields share one rule and message, so a self-referencing pair marks both
            // fields as invalid at once.
            RegisterValidators(() => SelectedView, new TrueOnBoolFuncValidationRule(Resources.LiveViewActionDialog_Select_View)
            {
                BoolFunc = delegate
                {
                    return !IsSelfReferencingHotspotSelection();
                }
            });
            RegisterValidators(() => SelectedHotspotView, new TrueOnBoolFuncValidationRule(Resources.LiveViewActionDialog_Select_View)
            {
                BoolFunc = delegate
                {
                    return !IsSelfReferencingHotspotSelection();
                }
            });
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. No option without bring-to-front
        /// fails first, followed by a missing camera, view or hotspot pick. A self-referencing pair
        /// then fails without a message, since the field validators already show it. The model is
        /// returned on every path.
        /// </summary>
        public override Task<(bool, ActionModel)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            if (IsNoActionSelected && !IsBringToFront)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.LiveViewActionDialog_Select_Option, Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAtLeastOneView);
                return Task.FromResult<(bool, ActionModel)>((false, LiveViewActionModel));
            }
            if (IsCameraSelected && SelectedCamera == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.LiveViewActionDialog_Select_Camera, Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, UserInteractionTelemetryResources.SelectACamera);
                return Task.FromResult<(bool, ActionModel)>((false, LiveViewActionModel));
            }
            if (IsViewSelected && SelectedView == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.LiveViewActionDialog_Select_View, Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAView);
                return Task.FromResult<(bool, ActionModel)>((false, LiveViewActionModel));
            }
            if (IsHotspotViewSelected && SelectedHotspotView == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Resources.LiveViewActionDialog_Select_View, Name, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAHotspotView);
                return Task.FromResult<(bool, ActionModel)>((false, LiveViewActionModel));
            }
            if (IsSelfReferencingHotspotSelection())
            {
                return Task.FromResult<(bool, ActionModel)>((false, LiveViewActionModel));
            }
            // Values for options whose toggle is off are cleared, so switching from camera to view
            // drops the old CameraId.
            if (IsCameraSelected && SelectedCamera != null)
            {
                LiveViewActionModel.CameraId = SelectedCamera.Id;
            }
            else
            {
                LiveViewActionModel.CameraId = null;
            }
            if (IsViewSelected && SelectedView != null)
            {
                LiveViewActionModel.ViewId = SelectedView.Id;
            }
            else
            {
                LiveViewActionModel.ViewId = null;
            }
            // A preset is kept only with an explicit camera. For example, if the triggered camera
            // is chosen, CameraId is null and the preset is dropped.
            if (IsPtzPresetSelected && LiveViewActionModel.CameraId.HasValue)
            {
                LiveViewActionModel.SelectedPtzPreset = SelectedPtzPreset;
            }
            else
            {
                LiveViewActionModel.SelectedPtzPreset = null;
            }
            // A hotspot view is stored only alongside a view, a camera or the triggered camera.
            // SelectedHotspotView is known to be non-null here because the earlier check returns
            // when the hotspot toggle is on but nothing is picked.
            if ((IsViewSelected || IsCameraSelected || UseTriggeredCamera) && IsHotspotViewSelected)
            {
                LiveViewActionModel.HotspotViewId = SelectedHotspotView!.Id;
            }
            else
            {
                LiveViewActionModel.HotspotViewId = null;
            }
            return Task.FromResult<(bool, ActionModel)>((true, LiveViewActionModel));
        }

        protected override bool OnValidate()
        {
            return base.OnValidate() && !IsSelfReferencingHotspotSelection();
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel? parentRule, ActionModel modelToEdit, IEnumerable<DeviceActionCapabilitiesDto> capabilities, int? defaultSelectedCameraId)
        {
            // A new action starts with no camera and no view.
            LiveViewActionModel = modelToEdit as LiveViewActionModel ?? new LiveViewActionModel(null, null, base.ServerId);
            Cameras.Clear();
            // Only cameras on this action's server with access rights are offered, so a stored
            // CameraId for any other camera restores as no selection.
            Cameras.AddRange(from c in cameraCacheService.CameraList
                             where c.ServerId == base.ServerId
                             where c.UserPrivileges.HasAccess
                             select c);
            // Views must be filled before the selections below are restored, since those lookups
            // search Views and HotspotViews.
            PopulateViews();
            // Restore priority is stored camera, then stored view, then the caller's default
            // camera. A missing view falls back to the first view, while a missing camera stays
            // null.
            if (LiveViewActionModel.CameraId.HasValue)
            {
                SelectedCamera = Cameras.FirstOrDefault((CameraModel c) => c.Id == LiveViewActionModel.CameraId);
                SelectedPtzPreset = LiveViewActionModel.SelectedPtzPreset;
            }
            else if (LiveViewActionModel.ViewId.HasValue)
            {
                SelectedView = Views.FirstOrDefault((ViewRepresentation v) => v.Id == LiveViewActionModel.ViewId.Value) ?? Views.FirstOrDefault();
            }
            else if (defaultSelectedCameraId.HasValue)
            {
                SelectedCamera = Cameras.FirstOrDefault((CameraModel c) => c.Id == defaultSelectedCameraId);
            }
            if (LiveViewActionModel.HotspotViewId.HasValue)
            {
                // A stored hotspot id that is no longer a hotspot candidate falls back to the
                // first candidate, or null when there are none.
                SelectedHotspotView = HotspotViews.FirstOrDefault((ViewRepresentation v) => v.Id == LiveViewActionModel.HotspotViewId!.Value) ?? HotspotViews.FirstOrDefault();
            }
            // The flags are derived after all selections are set. For example, with a stored view
            // and no hotspot, IsViewSelected and IsLiveAlertTabSelected are true and
            // IsNoActionSelected is false.
            IsPtzPresetSelected = SelectedPtzPreset != null;
            IsLiveAlertTabSelected = SelectedHotspotView == null;
            IsHotspotViewSelected = SelectedHotspotView != null;
            IsViewSelected = SelectedView != null;
            IsCameraSelected = SelectedCamera != null;
            // The triggered camera counts as an action, so a model with only UseTriggeredCamera
            // set does not start in the "no action" state.
            IsNoActionSelected = SelectedView == null && SelectedCamera == null && UseTriggeredCamera == false;
            return Task.CompletedTask;
        }

        private void PopulateViews()
        {
            Views.Clear();
            HotspotViews.Clear();
            RootViewFrame serverRoot = viewCacheService.GetServerRoot(base.ServerId);
            // Only the server root's top-level items are read; nested views are not added.
            AddViews(serverRoot.AccessibleNonCameraAndGroupViewFrameLayoutItems);
        }

        private void AddViews(LayoutItemsCollection layoutItems)
        {
            foreach (LayoutItem layoutItem in layoutItems)
            {
                // The same instance goes into both lists when it qualifies, and SortableName gives
                // a natural-sort key built from the frame name.
                ViewRepresentation viewRepresentation = new ViewRepresentation
                {
                    Id = layoutItem.ViewFrame.Id.Value,
                    Name = layoutItem.ViewFrame.Name,
                    SortableName = new Client.Common.UI.Controls.NaturalSorting.ComparableName(layoutItem.ViewFrame.Name)
                };
                Views.Add(viewRepresentation);
                // A view is a hotspot candidate only if it is a grid whose direct layout items
                // include a hotspot frame.
                if (layoutItem.ViewFrame is GridViewFrame gridViewFrame && gridViewFrame.LayoutItems.Any((LayoutItem l) => l.ViewFrame is HotspotViewFrame))
                {
                    HotspotViews.Add(viewRepresentation);
                }
            }
        }

        /// <summary>
        /// True only when both toggles are on, both selections are present, and they share an Id; a
        /// selection that is switched off never conflicts.
        /// </summary>
        private bool IsSelfReferencingHotspotSelection()
        {
            if (IsViewSelected && IsHotspotViewSelected && SelectedView != null && SelectedHotspotView != null)
            {
                return SelectedView.Id == SelectedHotspotView.Id;
            }
            return false;
        }

        /// <summary>
        /// Raising change notices for both properties reruns their registered validators without
        /// changing any values.
        /// </summary>
        private void RevalidateViewAndHotspotSelection()
        {
            OnPropertyChanged("SelectedView");
            OnPropertyChanged("SelectedHotspotView");
        }
    }
}
