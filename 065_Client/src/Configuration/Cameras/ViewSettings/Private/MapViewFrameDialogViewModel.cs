/*
 * Edits one map view frame in a dialog: the map image, a name, and the items placed on the map,
 * which can be views, cameras, aux devices and buttons. The constructor loads existing layout
 * items into MapItems, and OnLoaded adds the button items and resolves the image from the cache.
 * The import, add, drop and remove commands change ImageSourceUri and MapItems, and each new item
 * is wrapped by mapItemControlProvider. OnOk writes the view items back into
 * MapViewFrame.LayoutItems. Button positions are not written there; they are read through
 * ButtonMapBindingUpdate instead.
 */
using Client.Configuration.Rules.RuleHandling.Data;
#region

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    using System;
    using CA.Core.Properties;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Application.Settings;
    using Client.Common.Cameras.Data;
    using Client.Common.DragAndDrop;
    using Client.Common.UI.ValidationRules;
    using Client.Configuration.Rules.ButtonHandling;
    using Client.Configuration.Rules.ManualTriggerWizard;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Management.Common.Devices;
    using Client.Properties;

    using ButtonMapBinding = Client.Configuration.Rules.ButtonHandling.ButtonMapBinding;
    using LayoutItem = Client.LiveView.Views.Data.LayoutItem;

    #endregion

    /// <summary>
    /// Implementation for the view model used in the Map view frame dialog view.
    /// </summary>
    internal class MapViewFrameDialogViewModel : DialogViewModelBase, IMapViewFrameDialogViewModel
    {
        #region Constants
        
        /// <summary>
        /// The same value is both the limit given to FileSizeValidationRule and the number shown in
        /// the too-big message, so the two cannot disagree.
        /// </summary>
        private const int MaxFileSize = 20;

        #endregion

        #region Static

        /// <summary>
        /// Canvas position given to items added by double click through AddView; dropped items use
        /// the CanvasPosition carried by the drop instead.
        /// </summary>
        private static readonly Point NewViewCanvasPosition = new Point(0.5, 0.5);

        #endregion

        #region Fields

        private readonly IViewService viewService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly ILiveViewRemoteService liveViewRemoteService;
        private readonly IButtonConfigurationService buttonService;
        private readonly IViewMapImageCache viewMapImageCache;
        /// <summary>
        /// Factory that wraps a MapLayoutItem in its item view model; the constructor and every add
        /// path go through it.
        /// </summary>
        private readonly Func<Client.LiveView.Views.Data.MapLayoutItem, MapItemControlViewModel> mapItemControlProvider;
        /// <summary>
        /// Server used to read map buttons and bindings, resolve cached map images and import new
        /// ones.
        /// </summary>
        private readonly Telvonex.ClientCommunication.Servers.ServerId serverId;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// MapViewFrame is the instance held by the dialog info, not a copy, so Name edits and OnOk
        /// changes apply to it directly.
        /// </summary>
        public MapViewFrameDialogViewModel(
            MapViewFrameDialogInfo mapViewFrameDialogInfo,
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            Func<Telvonex.ClientCommunication.Servers.ServerId, IViewSelectionControlViewModel> viewSelectionControlViewModelProvider,
            IButtonConfigurationService buttonService,
            IViewMapImageCache viewMapImageCache,
            ILiveViewRemoteService liveViewRemoteService,
            Func<Client.LiveView.Views.Data.MapLayoutItem, MapItemControlViewModel> mapItemControlProvider)
        {
            MapViewFrame = mapViewFrameDialogInfo.MapViewFrame;
            this.viewService = viewService;
            this.generalUserSettings = generalUserSettings;
            this.buttonService = buttonService;
            this.viewMapImageCache = viewMapImageCache;
            this.liveViewRemoteService = liveViewRemoteService;
            this.mapItemControlProvider = mapItemControlProvider;
            ViewSelectionControlViewModel = viewSelectionControlViewModelProvider.Invoke(mapViewFrameDialogInfo.ServerId);
            this.serverId = mapViewFrameDialogInfo.ServerId;

            this.ImportMapCommand = new RelayCommandAsync(this.ImportMapAsync);
            this.DeleteMapCommand = new RelayCommand(this.DeleteMap, this.CanDeleteMap);
            this.RemoveViewCommand = new RelayCommand(this.RemoveView, this.CanRemoveView);
            this.DropViewFrameCommand = new RelayCommand(this.DropViewFrame);
            this.DropCameraCommand = new RelayCommand(this.DropCamera);
            this.DropAuxDeviceCommand = new RelayCommand(this.DropAuxDevice);
            this.ItemDoubleClickedCommand = new RelayCommand(this.AddView, this.CanAddView);

            // Layout items without a view frame, or with a null camera, get no view model; because
            // OnOk rebuilds LayoutItems from MapItems, they are gone once OK is accepted.
            foreach (Client.LiveView.Views.Data.MapLayoutItem mapItem in MapViewFrame.LayoutItems)
            {
                if (mapItem.ViewFrame != null && !mapItem.ContainsNullCamera)
                {
                   MapItems.Add(mapItemControlProvider(mapItem));
                } 
            }

            // Name must be non-empty; it is the only registered validator, while the image check
            // happens in OnOk.
            this.RegisterValidators(() => this.Name, new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterNameForTheMap));
        }

        #endregion

        #region Public Properties

        public IViewSelectionControlViewModel ViewSelectionControlViewModel { get; }

        /// <summary>
        /// Holds two kinds of item, MapItemControlViewModel for views, cameras and devices and
        /// EditButtonMapItemControlViewModel for buttons, which ViewMapItems and ButtonMapItems
        /// separate by type.
        /// </summary>
        public ObservableCollection<MapItemControlViewModelBase> MapItems { get; } = new ObservableCollection<MapItemControlViewModelBase>();

        public ICommand ImportMapCommand { get; }

        public ICommand DeleteMapCommand { get; }

        public ICommand RemoveViewCommand { get; }

        public ICommand DropViewFrameCommand { get; }

        public ICommand DropCameraCommand { get; }

        public ICommand DropAuxDeviceCommand { get; }

        public ICommand ItemDoubleClickedCommand { get; }

        public MapItemControlViewModelBase SelectedMapItem
        {
            get
            {
                return this.Property(() => this.SelectedMapItem);
            }

            set
            {
                this.Property(() => this.SelectedMapItem, value);
            }
        }

        #endregion

        public MapViewFrame MapViewFrame { get; }

        public Uri ImageSourceUri
        {
            get
            {
                return this.Property(() => this.ImageSourceUri);
            }

            set
            {
                this.Property(() => this.ImageSourceUri, value);
                // AllowDrop and IsOkButtonEnabled are computed from ImageSourceUri and have no
                // setters, so their change must be raised here.
                this.OnPropertiesChanged(() => this.AllowDrop, () => this.IsOkButtonEnabled);
            }
        }

        /// <summary>
        /// Reads and writes MapViewFrame.Name directly, with no property-changed notification from
        /// the setter.
        /// </summary>
        public string Name
        { 
            get
            {
                return this.MapViewFrame.Name;
            }

            set
            {
                this.MapViewFrame.Name = value;
            }
        }

        public string Title
        {
            get
            {
                return this.Property(() => this.Title);
            }

            set
            {
                this.Property(() => this.Title, value);
            }
        }

        public bool AllowDrop => this.ImageSourceUri != null;

        public bool IsOkButtonEnabled => this.ImageSourceUri != null;

        /// <summary>
        /// Each read builds a new update from the button items currently in MapItems, pairing each
        /// button id and position with the map's Id.Value.
        /// </summary>
        public ButtonMapBindingUpdate ButtonMapBindingUpdate => new ButtonMapBindingUpdate(
            this.MapViewFrame.Id.Value, this.ButtonMapItems.Select(b => new ButtonMapBinding(b.ButtonId, this.MapViewFrame.Id.Value, b.PosX, b.PosY)));

        #region Properties

        /// <summary>
        /// Both helpers return a new list on each read, so callers see a snapshot that later
        /// MapItems changes do not affect.
        /// </summary>
        private List<MapItemControlViewModel> ViewMapItems => this.MapItems.OfType<MapItemControlViewModel>().ToList();

        private IEnumerable<EditButtonMapItemControlViewModel> ButtonMapItems => this.MapItems.OfType<EditButtonMapItemControlViewModel>().ToList();

        #endregion

        /// <summary>
        /// Buttons are added at once; the image lookup is started but not awaited, so
        /// ImageSourceUri may still be null right after loading.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            this.PopulateButtons();
            this.AssureImageAsync().FailOnFaulted();
        }

        /// <summary>
        /// OK is refused without an image. Otherwise LayoutItems is replaced by the layout items of
        /// the view entries in MapItems, in their current order, before the base class finishes.
        /// </summary>
        protected override bool OnOk()
        {
            Log.Info("ControlEvent - Clicked OK");

            // Validation failed
            if (this.ImageSourceUri == null)
            {
                this.viewService.ShowMessageBox(this, Resources.MapViewFrameDialog_NoMapSelected, this.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            // Clearing first means removed items disappear and kept items are not added twice.
            this.MapViewFrame.LayoutItems.Clear();

            foreach (MapItemControlViewModel mapItem in this.ViewMapItems)
            {
                this.MapViewFrame.LayoutItems.Add(mapItem.MapLayoutItem);
            }

            return base.OnOk();
        }

        /// <summary>
        /// Maps without an Id have no stored buttons, so nothing is added. Each button is paired
        /// with the first binding whose ButtonConfigurationId matches its Id; every button needs
        /// such a binding, because First throws when none matches.
        /// </summary>
        private void PopulateButtons()
        {
            if (!MapViewFrame.Id.HasValue)
            {
                return;
            }

            int mapId = MapViewFrame.Id.Value;
            var mapButtons = buttonService.GetMapButtons(mapId, serverId);
            var mapBindings = buttonService.GetMapBindings(mapId, serverId);
            mapButtons.Select(
                button => Convert.ToMapButton(
                    button, mapBindings.First(binding => binding.ButtonConfigurationId == button.Id)))
                .ToList()
                .ForEach(this.MapItems.Add);
        }

        /// <summary>
        /// Builds a new CameraViewFrame named after the camera instead of reusing the given frame.
        /// It passes true as the second MapLayoutItem argument, as AddCamera and AddAuxDevice do.
        /// </summary>
        private MapItemControlViewModel Create(CameraViewFrame cameraViewFrame, Point canvasPosition)
        {
            Parameter.RequiresNotNull(cameraViewFrame);
            Parameter.RequiresNotNull(cameraViewFrame.Camera);

            var newCameraViewFrame = new CameraViewFrame(false) { Name = cameraViewFrame.Camera.Name, Camera = cameraViewFrame.Camera };
            var layoutItem = new Client.LiveView.Views.Data.MapLayoutItem(newCameraViewFrame, true, canvasPosition.X, canvasPosition.Y);

            return this.mapItemControlProvider(layoutItem);
        }

        /// <summary>
        /// Wraps the given frame itself rather than a copy, passing false where the camera and
        /// device paths pass true.
        /// </summary>
        private MapItemControlViewModel Create(ViewFrame viewFrame, Point canvasPosition)
        {
            var layoutItem = new Client.LiveView.Views.Data.MapLayoutItem(viewFrame, false, canvasPosition.X, canvasPosition.Y);

            return this.mapItemControlProvider(layoutItem);
        }

        /// <summary>
        /// When there is no map image, or the cache gives no path, ImageSourceUri stays null, so
        /// dropping, adding, deleting and OK stay disabled.
        /// </summary>
        private async Task AssureImageAsync()
        {
            if (this.MapViewFrame.MapImage == null)
            {
                Log.Warn("MapViewFrame.MapImage is null.");
                return;
            }

            var imagePath = await this.viewMapImageCache.CachedImagePathAsync(this, this.serverId, this.MapViewFrame.MapImage);
            if (imagePath == null)
            {
                Log.Warn("imagePath is null.");
                return;
            }

            this.ImageSourceUri = new Uri(imagePath);
        }

        /// <summary>
        /// Proceeds only when the dialog returns true and the file passes the size check. The map
        /// image changes only if the server import returns a non-null MapImage. The folder is
        /// remembered even when the import returned null.
        /// </summary>
        private async Task ImportMapAsync()
        {
            Log.Info("ControlEvent - Clicked Import map");
            var fileDialogSettings = new OpenFileDialogSettings
                {
                    InitialDirectory = generalUserSettings.MapPath,
                    RestoreDirectory = true,
                    Filter = Resources.MapViewFrameDialog_SupportedFileTypes
                };
            if (viewService.ShowOpenFileDialog(this, fileDialogSettings) == true
                && this.ValidateFileSize(fileDialogSettings.FileName))
            {
                string filePath = fileDialogSettings.FileName;

                MapImage mapImage;
                if ((mapImage = await liveViewRemoteService.ImportMapImageAsync(this, serverId, filePath)) != null)
                {
                    this.MapViewFrame.MapImage = mapImage;
                    // Shows the chosen local file directly rather than a cached copy of the
                    // imported image.
                    this.ImageSourceUri = new Uri(filePath);
                }

                generalUserSettings.MapPath = Path.GetDirectoryName(filePath);
            }
        }

        /// <summary>
        /// Returns true on a valid result. Otherwise it shows the rule's error text in a stop-icon
        /// box and returns false.
        /// </summary>
        private bool ValidateFileSize(string fileName)
        {
            var validationRule = new FileSizeValidationRule
                                     {
                                         FileDoesNotExistMessage = Resources.ValidationRuleMessage_FileDoesNotExist,
                                         FileTooBigMessage = Resources.ValidationRuleMessage_FileTooBig.FormatUI(MaxFileSize),
                                         MaxFileSize = MaxFileSize
                                     };

            if (validationRule.Validate(fileName, CultureInfo.CurrentCulture) == ValidationResult.ValidResult)
            {
                return true;
            }

            // Validate runs a second time here to get the error content for the message box.
            this.viewService.ShowMessageBox(this, validationRule.Validate(fileName, CultureInfo.CurrentCulture).ErrorContent.ToString(), this.Title, MessageBoxButton.OK, MessageBoxImage.Hand); // Icon Stop

            return false;
        }

        private bool CanDeleteMap()
        {
            return this.ImageSourceUri != null;
        }

        /// <summary>
        /// Clears every item, buttons included, and the displayed image; MapViewFrame.MapImage is
        /// left as it was, but OK stays disabled until an image is shown again.
        /// </summary>
        private void DeleteMap()
        {
            Log.Info("ControlEvent - Clicked Delete map");
            this.ImageSourceUri = null;
            this.MapItems.Clear();
        }

        /// <summary>
        /// Needs a displayed map and a selected camera, view or aux device; a selected view that is
        /// a FolderViewFrame cannot be placed.
        /// </summary>
        private bool CanAddView()
        {
            if (this.ImageSourceUri == null)
            {
                return false;
            }

            if (!this.ViewSelectionControlViewModel.IsCameraSelected
                && !this.ViewSelectionControlViewModel.IsViewSelected
                && !this.ViewSelectionControlViewModel.IsAuxDeviceSelected)
            {
                return false;
            }

            if (this.ViewSelectionControlViewModel.IsViewSelected && this.ViewSelectionControlViewModel.SelectedViewFrame as FolderViewFrame != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// When more than one flag is set, a camera is used first, then a view, then an aux device.
        /// </summary>
        private void AddView()
        {
            Log.Info("ControlEvent - Clicked Add view");
            if (this.ViewSelectionControlViewModel.IsCameraSelected)
            {
                this.AddCamera(this.ViewSelectionControlViewModel.SelectedCamera, NewViewCanvasPosition);
            }
            else if (this.ViewSelectionControlViewModel.IsViewSelected)
            {
                this.AddViewFrame(this.ViewSelectionControlViewModel.SelectedViewFrame, NewViewCanvasPosition);
            }
            else if (this.ViewSelectionControlViewModel.IsAuxDeviceSelected)
            {
                this.AddAuxDevice(this.ViewSelectionControlViewModel.SelectedAuxDevice, NewViewCanvasPosition);
            }
        }

        /// <summary>
        /// Only view, camera and device items can be removed this way; a selected button item
        /// leaves the command disabled.
        /// </summary>
        private bool CanRemoveView()
        {
            return this.SelectedMapItem as MapItemControlViewModel != null;
        }

        private void RemoveView()
        {
            Log.Info("ControlEvent - Clicked Remove view");
            var existingItem = this.SelectedMapItem as MapItemControlViewModel;
            if (existingItem != null)
            {
                this.MapItems.Remove(existingItem);
            }
        }

        /// <summary>
        /// The parameter must be DropCommandParameters whose DropSource is a CameraModel, otherwise
        /// the casts throw.
        /// </summary>
        private void DropCamera(object parameter)
        {
            Log.Info("ControlEvent - Camera dropped on map");

            var dropCommandParameters = (DropCommandParameters)parameter;
            var cameraViewFrame = (CameraModel)dropCommandParameters.DropSource;
            this.AddCamera(cameraViewFrame, dropCommandParameters.CanvasPosition);
        }

        /// <summary>
        /// Same as DropCamera, but the DropSource must be a DeviceModel.
        /// </summary>
        private void DropAuxDevice(object parameter)
        {
            Log.Info("ControlEvent - Device dropped on map");

            var dropCommandParameters = (DropCommandParameters)parameter;
            var device = (DeviceModel)dropCommandParameters.DropSource;
            this.AddAuxDevice(device, dropCommandParameters.CanvasPosition);
        }

        /// <summary>
        /// Unlike AddViewFrame, this path does not check whether the camera is removed or
        /// disconnected before adding it.
        /// </summary>
        private void AddCamera(CameraModel camera, Point canvasPosition)
        {
            var cameraViewFrame = new CameraViewFrame(false) { Name = camera.Name, Camera = camera };
            var layoutItem = new Client.LiveView.Views.Data.MapLayoutItem(cameraViewFrame, true, canvasPosition.X, canvasPosition.Y);
            var viewItemViewModel = this.mapItemControlProvider(layoutItem);

            // A duplicate is added only if the user answers Yes.
            if (!this.IsAlreadyPresent(viewItemViewModel) || this.ShowAddAgainQuestion())
            {
                this.MapItems.Add(viewItemViewModel);
            }
        }

        private void AddAuxDevice(DeviceModel device, Point canvasPosition)
        {
            // The new frame gets access and edit access set to true for the device.
            var auxDeviceViewFrame = new AuxDeviceViewFrame() { Name = device.Name, HasAccess = true, HasEditAccess = true, Device = device };
            var layoutItem = new Client.LiveView.Views.Data.MapLayoutItem(auxDeviceViewFrame, true, canvasPosition.X, canvasPosition.Y);
            var viewItemViewModel = this.mapItemControlProvider(layoutItem);

            if (!this.IsAlreadyPresent(viewItemViewModel) || this.ShowAddAgainQuestion())
            {
                this.MapItems.Add(viewItemViewModel);
            }
        }

        /// <summary>
        /// Any answer other than Yes, including closing the box, counts as No.
        /// </summary>
        private bool ShowAddAgainQuestion()
        {
            var result = this.viewService.ShowMessageBox(this, Resources.MapView_ItemAlreadyPresent, Resources.MapViewFrameDialog_EditTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);
            return result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// The drop source must be a LayoutItem; only its ViewFrame is placed, at the drop
        /// position.
        /// </summary>
        private void DropViewFrame(object parameter)
        {
            Log.Info("ControlEvent - View dropped on map");

            var dropCommandParameters = (DropCommandParameters)parameter;
            var layoutItem = (LayoutItem)dropCommandParameters.DropSource;
            ViewFrame viewFrame = layoutItem.ViewFrame;
            this.AddViewFrame(viewFrame, dropCommandParameters.CanvasPosition);
        }

        /// <summary>
        /// Camera frames are checked and then copied through Create, while other frames are wrapped
        /// directly. The duplicate prompt applies to both.
        /// </summary>
        private void AddViewFrame(ViewFrame viewFrame, Point canvasPosition)
        {
            var cameraViewFrame = viewFrame as CameraViewFrame;

            MapItemControlViewModel itemControlViewModel = null;
            if (cameraViewFrame != null)
            {
                if (!this.CanAddCameraViewFrame(cameraViewFrame))
                {
                    return;
                }

                itemControlViewModel = this.Create(cameraViewFrame, canvasPosition);
            }
            else
            {
                itemControlViewModel = this.Create(viewFrame, canvasPosition);
            }

            if (!this.IsAlreadyPresent(itemControlViewModel) || this.ShowAddAgainQuestion())
            {
                this.MapItems.Add(itemControlViewModel);
            }
        }

        /// <summary>
        /// A missing, removed, placeholder or disconnected camera is refused with an info message,
        /// and false tells AddViewFrame to stop.
        /// </summary>
        private bool CanAddCameraViewFrame(CameraViewFrame cameraViewFrame)
        {
            if (cameraViewFrame.Camera == null || cameraViewFrame.Camera.IsRemoved
                || cameraViewFrame.Camera.IsPlaceholder || cameraViewFrame.Camera.IsCameraServerDisconnected)
            {
                this.viewService.ShowMessageBox(this, Resources.MapView_ItemEmpty, Resources.MapViewFrameDialog_EditTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The kind of comparison follows the current selection in ViewSelectionControlViewModel,
        /// not the kind of item passed in. A selected view compares view frame Ids, a camera uses
        /// HasSameCameraId, and an aux device uses HasSameDeviceId. With no selection the result is
        /// false.
        /// </summary>
        private bool IsAlreadyPresent(MapItemControlViewModel mapItem)
        {
            if (this.ViewSelectionControlViewModel.IsViewSelected)
            {
                return this.ViewMapItems.Any(item => item.MapLayoutItem.ViewFrame.Id == mapItem.MapLayoutItem.ViewFrame.Id);
            }

            if (this.ViewSelectionControlViewModel.IsCameraSelected)
            {
                return this.ViewMapItems.Any(mapItem.HasSameCameraId);
            }

            return this.ViewSelectionControlViewModel.IsAuxDeviceSelected && this.ViewMapItems.Any(mapItem.HasSameDeviceId);
        }
    }
}
