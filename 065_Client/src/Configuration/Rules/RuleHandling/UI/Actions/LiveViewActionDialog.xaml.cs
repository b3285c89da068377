/*
 * Edits a live-view rule action in a dialog. On load it builds a camera list, a view list and a
 * hotspot-view list for the dialog's server. It then reads the camera, view, PTZ preset and
 * hotspot view stored in LiveViewAction and sets the radio buttons, check boxes and combo boxes to
 * match. On OK it checks that each chosen option has a selection, writes the IDs and preset back,
 * clears those whose option is not chosen, and closes with a true result. LiveViewAction must be
 * set before the dialog loads, because the Loaded handler reads it without a null check.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Views.Data;
using ServiceLocator = Telvonex.ClientCommunication.Prism.ServiceLocator;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class LiveViewActionDialog
    {
        /// <summary>
        /// These services are resolved once in the constructor and used by the Loaded and OK
        /// handlers.
        /// </summary>
        private readonly IViewService viewService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IViewCacheService viewCacheService;

        /// <summary>
        /// These dependency properties are registered without metadata, so each one starts as null
        /// until code or a binding sets it.
        /// </summary>
        public static readonly DependencyProperty LiveViewActionProperty =
            DependencyProperty.Register(nameof(LiveViewAction), typeof(LiveViewActionModel), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty CameraListProperty =
            DependencyProperty.Register(nameof(Cameras), typeof(ListCollectionView), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty SelectedCameraProperty =
            DependencyProperty.Register(nameof(SelectedCamera), typeof(CameraModel), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty ViewsListProperty =
            DependencyProperty.Register(nameof(Views), typeof(ObservableCollection<ViewRepresentation>), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty SelectedViewProperty =
            DependencyProperty.Register(nameof(SelectedView), typeof(ViewRepresentation), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty SelectedPtzPresetProperty =
            DependencyProperty.Register(nameof(SelectedPtzPreset), typeof(Cameras.ViewSettings.Preset), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty HotspotViewsListProperty =
            DependencyProperty.Register(nameof(HotspotViews), typeof(ObservableCollection<ViewRepresentation>), typeof(LiveViewActionDialog));

        public static readonly DependencyProperty SelectedHotspotViewProperty =
            DependencyProperty.Register(nameof(SelectedHotspotView), typeof(ViewRepresentation), typeof(LiveViewActionDialog));

        public LiveViewActionDialog()
        {
            // The services are resolved before InitializeComponent, so they are ready before any
            // handler wired up from XAML runs.
            cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
            viewCacheService = ServiceLocator.Get<IViewCacheService>();
            viewService = ServiceLocator.Get<IViewService>();

            InitializeComponent();
        }

        /// <inheritdoc />
        public override ActionModel Action
        {
            get => LiveViewAction;
            // Because of the "as" cast, assigning an action that is not a LiveViewActionModel
            // stores null.
            set => LiveViewAction = value as LiveViewActionModel;
        }

        public LiveViewActionModel LiveViewAction
        {
            get => (LiveViewActionModel)GetValue(LiveViewActionProperty);
            set => SetValue(LiveViewActionProperty, value);
        }

        public ListCollectionView Cameras
        {
            get => (ListCollectionView)GetValue(CameraListProperty);
            set => SetValue(CameraListProperty, value);
        }

        public CameraModel SelectedCamera
        {
            get => (CameraModel)GetValue(SelectedCameraProperty);
            set => SetValue(SelectedCameraProperty, value);
        }

        public ObservableCollection<ViewRepresentation> Views
        {
            get => (ObservableCollection<ViewRepresentation>)GetValue(ViewsListProperty);
            set => SetValue(ViewsListProperty, value);
        }

        public ViewRepresentation SelectedView
        {
            get => (ViewRepresentation)GetValue(SelectedViewProperty);
            set => SetValue(SelectedViewProperty, value);
        }

        public Cameras.ViewSettings.Preset SelectedPtzPreset
        {
            get => (Cameras.ViewSettings.Preset)GetValue(SelectedPtzPresetProperty);
            set => SetValue(SelectedPtzPresetProperty, value);
        }

        public ObservableCollection<ViewRepresentation> HotspotViews
        {
            get => (ObservableCollection<ViewRepresentation>)GetValue(HotspotViewsListProperty);
            set => SetValue(HotspotViewsListProperty, value);
        }

        public ViewRepresentation SelectedHotspotView
        {
            get => (ViewRepresentation)GetValue(SelectedHotspotViewProperty);
            set => SetValue(SelectedHotspotViewProperty, value);
        }

        private void ExecuteOKButton(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");

            // "No action" with "bring to front" unchecked would save an action that does nothing,
            // so the dialog shows a message and stays open.
            if (RadioButtonNoAction.IsChecked == true && CheckBoxBringToFront.IsChecked == false)
            {
                // At least one action has to be selected.
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.LiveViewActionDialog_Select_Option, Title,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAtLeastOneView);
                return;
            }

            // Each of these checks stops the OK handler when the chosen radio button has no
            // matching selection, so the assignments below never see a missing selection for the
            // active option.
            if (RadioButtonCamera.IsChecked == true && SelectedCamera == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.LiveViewActionDialog_Select_Camera, Title,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectACamera);
                return;
            }
            if (RadioButtonView.IsChecked == true && SelectedView == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.LiveViewActionDialog_Select_View, Title,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAView);
                return;
            }
            if (RadioButtonHotspotView.IsChecked == true && SelectedHotspotView == null)
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.LiveViewActionDialog_Select_View, Title,
                    MessageBoxButton.OK, MessageBoxImage.Information, UserInteractionTelemetryResources.SelectAHotspotView);
                return;
            }
            // The camera ID is stored only when the camera option is chosen; otherwise it is
            // cleared, so a camera saved earlier does not survive a switch to another option.
            if (RadioButtonCamera.IsChecked == true && SelectedCamera != null)
            {
                LiveViewAction.CameraId = SelectedCamera.Id;
            }
            else
            {
                LiveViewAction.CameraId = null;
            }

            if (RadioButtonView.IsChecked == true && SelectedView != null)
            {
                LiveViewAction.ViewId = SelectedView.Id;
            }
            else
            {
                LiveViewAction.ViewId = null;
            }

            // The preset is kept only with a checked preset box while the camera option is active.
            // For example, camera plus a checked preset saves the preset, while the view option
            // with the box checked saves null.
            if (CheckBoxPtzPreset.IsChecked == true && RadioButtonView.IsChecked == false && RadioButtonNoAction.IsChecked == false)
            {
                LiveViewAction.SelectedPtzPreset = SelectedPtzPreset;
            }
            else
            {
                LiveViewAction.SelectedPtzPreset = null;
            }

            // A hotspot view needs a camera or view target. Its selection is non-null here because
            // of the earlier check. "No action" with "bring to front" and a hotspot view selected
            // clears the hotspot ID.
            if ((RadioButtonView.IsChecked == true || RadioButtonCamera.IsChecked == true) && RadioButtonHotspotView.IsChecked == true)
            {
                LiveViewAction.HotspotViewId = SelectedHotspotView.Id;
            }
            else
            {
                LiveViewAction.HotspotViewId = null;
            }

            // Setting DialogResult closes the modal dialog and reports acceptance to its caller.
            DialogResult = true;
        }

        private void ActionDialog_Loaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            // Only cameras on this dialog's server are listed. ToList copies them into a new list,
            // so later changes to the cache are not reflected.
            Cameras = new ListCollectionView(cameraCacheService.CameraList.Where(c => c.ServerId == ServerId).ToList());
            // Views and HotspotViews must be filled before the selections are restored, because
            // FindViewRepresentation and the fallbacks below read them.
            PopulateViews();

            // The filter hides cameras the user has no access to. The restored camera may still be
            // one of those hidden cameras.
            Cameras.Filter = o =>
            {
                if (o is CameraModel camera && camera.UserPrivileges.HasAccess) return true;
                return false;
            };

            CameraModel cameraModel = null;
            ViewFrame viewFrame = null;
            ViewFrame hotspotView = null;
            // A stored camera takes precedence: the view is looked up only when no camera ID is
            // set. The camera lookup uses the action's ServerId, while the view lookups use the
            // dialog's ServerId.
            if (LiveViewAction.CameraId != null)
            {
                cameraModel = cameraCacheService.FindCamera(new(LiveViewAction.CameraId, LiveViewAction.ServerId));
            }
            else if (LiveViewAction.ViewId != null)
            {
                viewFrame = viewCacheService.FindView(new(LiveViewAction.ViewId.Value, ServerId));
            }
            if (LiveViewAction.HotspotViewId != null)
            {
                var foundView = viewCacheService.FindView(new(LiveViewAction.HotspotViewId.Value, ServerId));
                // A stored hotspot view is accepted only if it is a grid view that contains at
                // least one hotspot frame. AddViews uses the same test to fill HotspotViews.
                if (foundView is GridViewFrame gridView && gridView.LayoutItems.Any(l => l.ViewFrame is HotspotViewFrame))
                {
                    hotspotView = foundView;
                }
            }

            if (cameraModel != null)
            {
                SelectedCamera = cameraModel;
                ComboBoxCameras.SelectedItem = SelectedCamera;
                RadioButtonCamera.IsChecked = true;

                // A PTZ preset is restored only together with a camera, which matches the rule OK
                // uses when saving it.
                if (LiveViewAction.SelectedPtzPreset != null)
                {
                    CheckBoxPtzPreset.IsChecked = true;
                    SelectedPtzPreset = LiveViewAction.SelectedPtzPreset;
                }
            }
            if (viewFrame != null)
            {
                // If the stored view is not among the listed views, the first listed view is
                // selected instead. If the list is empty, SelectedView becomes null.
                var view = FindViewRepresentation(LiveViewAction.ViewId!.Value);
                if (view == null && Views.Count > 0)
                {
                    view = Views[0];
                }

                SelectedView = view;
                ComboBoxViews.SelectedItem = SelectedView;
                RadioButtonView.IsChecked = true;
            }
            // If a camera ID is stored but the camera is not found, this branch selects "No
            // action" without trying the view, because the view lookup ran only when no camera ID
            // was set.
            if (cameraModel == null && viewFrame == null)
            {
                RadioButtonNoAction.IsChecked = true;
            }

            if (hotspotView != null)
            {
                // The hotspot view is looked up in Views, not HotspotViews. The fallback, however,
                // takes the first entry of HotspotViews.
                var view = FindViewRepresentation(LiveViewAction.HotspotViewId!.Value);
                if (view == null && HotspotViews.Count > 0)
                {
                    view = HotspotViews[0];
                }

                SelectedHotspotView = view;
                ComboBoxHotspotViews.SelectedItem = SelectedHotspotView;
                RadioButtonHotspotView.IsChecked = true;
            }
            // Without a valid stored hotspot view, the live alert tab option is the default.
            if (hotspotView == null)
            {
                RadioButtonLiveAlertTab.IsChecked = true;
            }
        }

        /// <summary>
        /// Returns the first view in Views whose Id equals value, or null if none matches. The
        /// search is linear over the list.
        /// </summary>
        private ViewRepresentation FindViewRepresentation(int value)
        {
            foreach (var view in Views)
            {
                if (view.Id == value)
                {
                    return view;
                }
            }

            return null;
        }

        private void PopulateViews()
        {
            // New collections replace the old ones, so calling this again does not leave stale
            // entries behind.
            Views = new ObservableCollection<ViewRepresentation>();
            HotspotViews = new ObservableCollection<ViewRepresentation>();

            var serverRootView = viewCacheService.GetServerRoot(ServerId);
            // Only the server root's own accessible non-camera and group layout items are added;
            // nested items are not visited.
            AddViews(serverRootView.AccessibleNonCameraAndGroupViewFrameLayoutItems);
        }

        private void AddViews(LayoutItemsCollection layoutItems)
        {
            foreach (var layoutItem in layoutItems)
            {
                // Each frame must have an Id, because reading Value on a null nullable throws
                // InvalidOperationException.
                var view = new ViewRepresentation
                {
                    Id = layoutItem.ViewFrame.Id!.Value,
                    Name = layoutItem.ViewFrame.Name,
                    SortableName = new(layoutItem.ViewFrame.Name)
                };
                Views.Add(view);

                // The same ViewRepresentation instance goes into both lists, so a hotspot-capable
                // view appears in Views and in HotspotViews.
                if (layoutItem.ViewFrame is GridViewFrame gridView && gridView.LayoutItems.Any(l => l.ViewFrame is HotspotViewFrame))
                {
                    HotspotViews.Add(view);
                }
            }
        }
    }
}
