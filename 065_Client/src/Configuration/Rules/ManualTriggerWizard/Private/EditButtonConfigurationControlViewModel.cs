/*
 * Backs the editor for a manual-trigger button: it holds the label, untoggle label and tooltip,
 * lists the cameras and maps of SelectedServerId, tracks which camera or cameras and which map or
 * maps the button is placed on, and turns that choice into binding updates. SelectedServerId,
 * ButtonId, CopiedButtonId and the two selected-binding lists must be set before Initialize,
 * because Initialize builds Cameras and Maps from the server id and then picks the selection from
 * those values. "None" and "multiple" choices are shown through sentinel items, and a multiple
 * sentinel is appended to the end of its list only while it is in use. GetCameraBindings and
 * GetMapBindings merge the bindings of other buttons on previously used cameras and maps with the
 * current button's placement. The dialog and arrange commands feed their results back into the
 * same selection.
 */
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.ArrangeButtons;
using Client.Configuration.Rules.ButtonHandling;
using Client.Properties;
using Client.Views.Data;
using Button = Client.Configuration.Rules.ArrangeButtons.ArrangeButton;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    internal class EditButtonConfigurationControlViewModel : ViewModelBase, IEditButtonConfigurationControlViewModel
    {
        /// <summary>
        /// These sentinels are static, so every instance of this view model shares them, including
        /// the SelectedCameras and SelectedMaps lists that the selection methods assign to them;
        /// they use id 0.
        /// </summary>
        private static readonly NoCameraSelectedViewModel NoCameraItem = new NoCameraSelectedViewModel(0, string.Empty);
        private static readonly MultipleCamerasSelectedViewModel MultipleCamerasItem = new MultipleCamerasSelectedViewModel(0, Client.Properties.Resources.MultipleSelected);
        private static readonly NoMapSelectedViewModel NoMapItem = new NoMapSelectedViewModel(0, string.Empty);
        private static readonly MultipleMapsSelectedViewModel MultipleMapsItem = new MultipleMapsSelectedViewModel(0, Client.Properties.Resources.MultipleSelected);

        private readonly Func<IAddButtonToCamerasDialogViewModel> addButtonToCamerasDialogViewModelProvider;
        private readonly Func<IAddButtonToMapsDialogViewModel> addButtonToMapsDialogViewModelProvider;
        private readonly IArrangeButtonService arrangeButtonService;
        private readonly IButtonConfigurationService buttonConfigurationService;
        private readonly IViewService viewService;
        private readonly IViewCacheService viewCacheService;
        private readonly ICameraCacheService cameraCacheService;

        public EditButtonConfigurationControlViewModel(IViewService viewService, 
                                                       IViewCacheService viewCacheService, 
                                                       ICameraCacheService cameraCacheService, 
                                                       IArrangeButtonService arrangeButtonService, 
                                                       IButtonConfigurationService buttonConfigurationService, 
                                                       Func<IAddButtonToCamerasDialogViewModel> addButtonToCamerasDialogViewModelProvider, 
                                                       Func<IAddButtonToMapsDialogViewModel> addButtonToMapsDialogViewModelProvider)
        {
            this.viewService = viewService;
            this.viewCacheService = viewCacheService;
            this.cameraCacheService = cameraCacheService;
            this.arrangeButtonService = arrangeButtonService;
            this.buttonConfigurationService = buttonConfigurationService;
            this.addButtonToCamerasDialogViewModelProvider = addButtonToCamerasDialogViewModelProvider;
            this.addButtonToMapsDialogViewModelProvider = addButtonToMapsDialogViewModelProvider;

            // The two "multiple" commands have no can-execute check, while arranging is only
            // enabled through CanArrangeForCamera.
            MultipleCamerasCommand = new RelayCommand(OpenAddToMultipleCamerasDialog);
            MultipleMapsCommand = new RelayCommand(OpenAddToMultipleMapsDialog);
            ArrangeForCameraCommand = new RelayCommand(ArrangeForCamera, CanArrangeForCamera);

            // Empty defaults let SetCameraAndMapSelection call Any() when a caller never assigns
            // these lists.
            SelectedCameraBindings = new List<int>();
            SelectedMapBindings = new List<int>();
        }

        public ICommand MultipleCamerasCommand { get; private set; }

        public ICommand MultipleMapsCommand { get; private set; }

        public ICommand ArrangeForCameraCommand { get; private set; }

        public ServerId SelectedServerId { get; set; }

        public IEnumerable<int> SelectedCameraBindings { get; set; }

        public IEnumerable<int> SelectedMapBindings { get; set; }

        /// <summary>
        /// Used only when ButtonId is 0; a value above 0 makes the initial selection come from the
        /// copied button's cameras and maps.
        /// </summary>
        public int? CopiedButtonId { get; set; }

        /// <summary>
        /// The binding and map methods read ButtonId.Value, so they need a value here; 0 together
        /// with CopiedButtonId marks a copy in SetCameraAndMapSelection.
        /// </summary>
        public int? ButtonId { get; set; }

        public int ButtonVersion { get; set; }

        public string Label
        {
            get { return Property(() => Label); }
            set { Property(() => Label, value); }
        }

        public string UntoggleLabel
        {
            get { return Property(() => UntoggleLabel); }
            set { Property(() => UntoggleLabel, value); }
        }

        public string Tooltip
        {
            get { return Property(() => Tooltip); }
            set { Property(() => Tooltip, value); }
        }

        public bool IsToggleButton { get; set; }

        public ObservableCollection<CameraViewModel> Cameras { get; set; }

        public ObservableCollection<BindableMapViewModel> Maps { get; set; }

        public CameraViewModel SelectedCameraItem
        {
            // Null assignments are ignored and the previous item stays selected; after a real
            // change the arrange link visibility is raised again, because it depends on the
            // selected camera.
            get => Property(() => SelectedCameraItem);
            set
            {
                if (value != null)
                {
                    Property(() => SelectedCameraItem, value);
                    OnPropertiesChanged(() => ArrangeCameraButtonLinkVisibility);
                }
            }
        }

        public BindableMapViewModel SelectedMapItem
        {
            get { return Property(() => SelectedMapItem); }
            set { Property(() => SelectedMapItem, value); }
        }

        public bool IsNoCameraItemSelected => SelectedCameraItem is NoCameraSelectedViewModel;

        public bool IsMultipleCameraItemSelected => SelectedCameraItem is MultipleCamerasSelectedViewModel;

        /// <summary>
        /// Unlike the camera check, a null map selection also counts as "no map", so GetMapBindings
        /// and GetBoundMaps treat it like NoMapItem.
        /// </summary>
        public bool IsNoMapItemSelected => SelectedMapItem == null || SelectedMapItem is NoMapSelectedViewModel;

        public bool IsMultipleMapItemSelected => SelectedMapItem is MultipleMapsSelectedViewModel;

        /// <summary>
        /// Dereferences SelectedCameraItem, so it is only valid once a selection exists; the link
        /// shows only when the selected camera holds buttons other than this one.
        /// </summary>
        public Visibility ArrangeCameraButtonLinkVisibility => SelectedCameraItem.HasAnyButtonsExcept(ButtonId) ? Visibility.Visible : Visibility.Collapsed;

        public void Initialize()
        {
            // Order matters: both lists must exist before SetCameraAndMapSelection looks up items
            // in them and adds or removes the multiple sentinels.
            PopulateCameras();
            PopulateMaps();
            SetCameraAndMapSelection();
        }

        /// <summary>
        /// Starts from the other buttons' bindings on every camera this button was on before, then
        /// adds this button with its current labels to each selected camera and puts that camera's
        /// update in place of any existing entry. With no camera selected, only the other buttons'
        /// bindings are returned, none of which carry this button.
        /// </summary>
        public IEnumerable<ButtonCameraBindingUpdate> GetCameraBindings()
        {
            if (IsNoCameraItemSelected)
                return GetOtherAffectedCameraBindings();

            IList<ButtonCameraBindingUpdate> affectedBindings;

            if (IsMultipleCameraItemSelected)
            {
                affectedBindings = GetOtherAffectedCameraBindings().ToList();

                foreach (var camera in ((MultipleCamerasSelectedViewModel)SelectedCameraItem).SelectedCameras)
                {
                    // Mutates the camera view model held in Cameras, so the added button stays
                    // visible in the list after this call.
                    camera.AddOrReplaceButton(new Common.Cameras.Data.Button(ButtonId, Label, UntoggleLabel));
                    AddOrUpdateCameraBinding(affectedBindings, camera.To());
                }

                return affectedBindings;
            }

            affectedBindings = GetOtherAffectedCameraBindings().ToList();
            // Single-camera case: the same merge as above, applied to the one selected camera.
            SelectedCameraItem.AddOrReplaceButton(new Common.Cameras.Data.Button(ButtonId, Label, UntoggleLabel));
            AddOrUpdateCameraBinding(affectedBindings, SelectedCameraItem.To());

            return affectedBindings;
        }

        /// <summary>
        /// Works like GetCameraBindings, but each selected map has its bindings reloaded from the
        /// service and this button added at a free position before conversion.
        /// </summary>
        public IEnumerable<ButtonMapBindingUpdate> GetMapBindings()
        {
            if (IsNoMapItemSelected)
                return GetOtherAffectedMapBindings();

            IList<ButtonMapBindingUpdate> affectedBindings;

            if (IsMultipleMapItemSelected)
            {
                affectedBindings = GetOtherAffectedMapBindings().ToList();

                foreach (var map in ((MultipleMapsSelectedViewModel)SelectedMapItem).SelectedMaps)
                {
                    AddButtonsToMap(map);
                    AddOrUpdateMapBinding(affectedBindings, map.ToButtonMapBindingUpdate());
                }

                return affectedBindings;
            }

            affectedBindings = GetOtherAffectedMapBindings().ToList();
            AddButtonsToMap(SelectedMapItem);
            AddOrUpdateMapBinding(affectedBindings, SelectedMapItem.ToButtonMapBindingUpdate());

            return affectedBindings;
        }

        public void RegisterValidators()
        {
            // Label is always required; the untoggle-label rule is registered together with the
            // IsToggleButton lambda, tying it to the toggle flag.
            RegisterValidators(() => Label, new NotEmptyOrNullStringValidationRule(Client.Properties.Resources.ValidationRuleMessage_EnterText));
            RegisterValidators(() => UntoggleLabel, () => IsToggleButton, new NotEmptyOrNullStringValidationRule(Client.Properties.Resources.ValidationRuleMessage_EnterText));
        }

        private static void AddOrUpdateCameraBinding(IList<ButtonCameraBindingUpdate> affectedBindings, ButtonCameraBindingUpdate selectedBinding)
        {
            //Update the current binding if present, othwerwise append it to the end
            var index = affectedBindings.IndexOf(b => b.CameraId == selectedBinding.CameraId);
            // Only the first entry with the same camera id is removed, and the replacement always
            // ends up at the end of the list, not in the old slot.
            if (index != -1)
                affectedBindings.RemoveAt(index);

            affectedBindings.Add(selectedBinding);
        }

        private static void AddOrUpdateMapBinding(IList<ButtonMapBindingUpdate> affectedBindings, ButtonMapBindingUpdate selectedBinding)
        {
            //Update the current binding if present, othwerwise append it to the end
            var index = affectedBindings.IndexOf(b => b.MapId == selectedBinding.MapId);
            // Same rule for maps: the first entry with the same map id is dropped and the new one
            // is appended.
            if (index != -1)
                affectedBindings.RemoveAt(index);

            affectedBindings.Add(selectedBinding);
        }

        private void PopulateCameras()
        {
            // One GetCameraButtons call is made per camera of the server; NoCameraItem is inserted
            // afterwards at index 0, so it is never queried and always comes first.
            Cameras = new ObservableCollection<CameraViewModel>(cameraCacheService.CameraList.Where(c => c.ServerId == SelectedServerId).Select(Convert.To).ToList());

            foreach (var camera in Cameras)
            {
                var buttonConfigurations = buttonConfigurationService.GetCameraButtons(camera.Id, SelectedServerId);
                camera.Buttons = new ObservableCollection<Common.Cameras.Data.Button>(buttonConfigurations.To());
            }

            Cameras.Insert(0, NoCameraItem);
        }

        private void PopulateMaps()
        {
            // Maps are the MapViewFrame views under the server's root, keyed by Id.Value, with
            // NoMapItem put first.
            Maps = new ObservableCollection<BindableMapViewModel>(viewCacheService.GetServerRoot(SelectedServerId)
                .FindViews<MapViewFrame>()
                .Select(mapViewFrame => new BindableMapViewModel(mapViewFrame.Id.Value, mapViewFrame.Name))
                .ToList());

            Maps.Insert(0, NoMapItem);
        }

        private void SetCameraAndMapSelection()
        {
            // When a button id is given and no bindings were preset, the selection is read from
            // the service; otherwise the preset lists are used. Example: ButtonId 0 and
            // CopiedButtonId 12 select the cameras and maps of button 12. A null ButtonId takes
            // the else branch, and with the empty defaults that selects no camera and no map.
            if (ButtonId.HasValue && !SelectedCameraBindings.Any() && !SelectedMapBindings.Any())
            {
                // With a null CopiedButtonId the lifted comparison is false, so the button's own
                // id 0 is queried.
                if (ButtonId == 0 && CopiedButtonId > 0)
                {
                    SetCameraSelection(buttonConfigurationService.GetCameras(CopiedButtonId.Value, SelectedServerId));
                    SetMapSelection(buttonConfigurationService.GetMaps(CopiedButtonId.Value, SelectedServerId));
                }
                else
                {
                    SetCameraSelection(buttonConfigurationService.GetCameras(ButtonId.Value, SelectedServerId));
                    SetMapSelection(buttonConfigurationService.GetMaps(ButtonId.Value, SelectedServerId));
                }
            }
            else
            {
                SetCameraSelection(SelectedCameraBindings);
                SetMapSelection(SelectedMapBindings);
            }
        }

        /// <summary>
        /// Zero ids select NoCameraItem, one id selects that camera or falls back to NoCameraItem
        /// when it is not in Cameras, and two or more fill the multiple sentinel in id order,
        /// skipping ids not found.
        /// </summary>
        private void SetCameraSelection(IEnumerable<int> cameraIds)
        {
            var cameraIdsList = cameraIds.ToList();

            if (!cameraIdsList.Any())
            {
                SelectedCameraItem = NoCameraItem;
                // Removing the sentinel here keeps the list from showing a stale "multiple" entry
                // after the selection shrinks.
                RemoveMultipleCamerasItem();
            }
            else if (cameraIdsList.Count() == 1)
            {
                var camera = Cameras.FirstOrDefault(camera => camera.Id == cameraIdsList.First());
                SelectedCameraItem = camera ?? NoCameraItem;
                RemoveMultipleCamerasItem();
            }
            else
            {
                // A fresh list replaces the old one, so earlier multiple selections do not leak
                // into this one.
                MultipleCamerasItem.SelectedCameras = new List<CameraViewModel>();
                foreach (var cameraId in cameraIdsList)
                {
                    foreach (var cameraItem in Cameras)
                    {
                        if (cameraItem.Id == cameraId)
                        {
                            MultipleCamerasItem.SelectedCameras.Add(cameraItem);
                            break;
                        }
                    }
                }
                AddMultipleCamerasItem();
                // AddMultipleCamerasItem already selects the sentinel; assigning it again leaves
                // the same result.
                SelectedCameraItem = MultipleCamerasItem;
            }
        }

        private void SetMapSelection(IEnumerable<int> mapIds)
        {
            // Unlike SetCameraSelection, a null id list is accepted here and means no map.
            if (mapIds == null || !mapIds.Any())
            {
                SelectedMapItem = NoMapItem;
                RemoveMultipleMapsItem();
            }
            else
            {
                var mapIdsList = mapIds.ToList();
                if (mapIdsList.Count() == 1)
                {
                     var map = Maps.FirstOrDefault(map => map.Id == mapIdsList.First());
                    if (map == null)
                    {
                        SelectedMapItem = NoMapItem;
                        RemoveMultipleMapsItem();
                        return;
                    }

                    SelectedMapItem = map;
                    RemoveMultipleMapsItem();
                }
                else
                {
                    MultipleMapsItem.SelectedMaps = new List<BindableMapViewModel>();
                    foreach (var mapId in mapIdsList)
                    {
                        // Ids that are not in Maps are skipped, so a multiple selection can hold
                        // fewer maps than ids given, even none.
                        var map = Maps.FirstOrDefault(map => map.Id == mapId);
                        if (map != null)
                            MultipleMapsItem.SelectedMaps.Add(map);
                    }
                    AddMultipleMapsItem();
                    SelectedMapItem = MultipleMapsItem;
                }
            }
        }

        /// <summary>
        /// Keeps only the other buttons' bindings on the cameras this button was on, so the caller
        /// can add this button's placement once.
        /// </summary>
        private IEnumerable<ButtonCameraBindingUpdate> GetOtherAffectedCameraBindings()
        {
            return GetAllPreviousCameraBindings()
                .Where(b => b.ButtonConfigurationId != ButtonId)
                .ToButtonCameraBindingUpdate();
        }

        private IEnumerable<ButtonMapBindingUpdate> GetOtherAffectedMapBindings()
        {
            return GetAllPreviousMapBindings()
                .Where(b => b.ButtonConfigurationId != ButtonId)
                .ToButtonMapBindingUpdate();
        }

        private IEnumerable<ButtonCameraBinding> GetAllPreviousCameraBindings()
        {
            // ButtonId.Value throws InvalidOperationException when ButtonId is null; this makes
            // one service call for the camera list plus one per camera.
            var cameraIds = buttonConfigurationService.GetCameras(ButtonId.Value, SelectedServerId);
            var list = new List<ButtonCameraBinding>();
            foreach (var cameraId in cameraIds)
            {
                list.AddRange(buttonConfigurationService.GetCameraBindings(cameraId, SelectedServerId));
            }

            return list;
        }

        private IEnumerable<ButtonMapBinding> GetAllPreviousMapBindings()
        {
           // Same pattern for maps: list the button's maps, then collect every binding on each of
           // them.
           var mapIds = buttonConfigurationService.GetMaps(ButtonId.Value, SelectedServerId);
           var list = new List<ButtonMapBinding>();
           foreach (var mapId in mapIds)
           {
               list.AddRange(buttonConfigurationService.GetMapBindings(mapId, SelectedServerId));
           }

           return list;
        }

        private void AddButtonsToMap(BindableMapViewModel map)
        {
            if (map == null)
                return;

            // The map's bindings are reloaded from the service on every call, so earlier edits to
            // map.ButtonBindings are replaced.
            map.ButtonBindings   = buttonConfigurationService.GetMapBindings(map.Id, SelectedServerId).ToList();

            // A binding is added only when this button is not on the map yet, so calling this
            // twice adds it once.
            if (map.ButtonBindings.All(b => b.ButtonConfigurationId != ButtonId))
            {
                var bindableMap = new ButtonMapBinding(ButtonId.Value, map.Id);
                // The new binding is positioned against the map's existing bindings before being
                // added, so it is not compared with itself.
                arrangeButtonService.SetNextAvailablePositionOnMap(bindableMap, map.ButtonBindings, bindableMap.PosX, bindableMap.PosY);
                map.ButtonBindings.Add(bindableMap);
            }
        }

        private void AddMultipleCamerasItem()
        {
            // Last() relies on the list never being empty, which holds because a "none" sentinel
            // is always inserted first; at most one multiple sentinel is kept, at the end.
            if (!(Cameras.Last() is MultipleCamerasSelectedViewModel))
                Cameras.Add(MultipleCamerasItem);

            SelectedCameraItem = MultipleCamerasItem;
        }

        private void RemoveMultipleCamerasItem()
        {
            // Only a trailing sentinel is removed, matching where AddMultipleCamerasItem puts it.
            if (Cameras.Last() is MultipleCamerasSelectedViewModel)
                Cameras.RemoveAt(Cameras.Count() - 1);
        }

        private void AddMultipleMapsItem()
        {
            if (!(Maps.Last() is MultipleMapsSelectedViewModel))
                Maps.Add(MultipleMapsItem);

            SelectedMapItem = MultipleMapsItem;
        }

        private void RemoveMultipleMapsItem()
        {
            if (Maps.Last() is MultipleMapsSelectedViewModel)
                Maps.RemoveAt(Maps.Count() - 1);
        }

        private void OpenAddToMultipleCamerasDialog()
        {
            var vm = addButtonToCamerasDialogViewModelProvider.Invoke();
            // The dialog gets clones, so cancelling leaves Cameras and their buttons untouched.
            vm.Cameras = GetBoundCameras();
            vm.ButtonLabel = Label;
            vm.ButtonUntoggleLabel = UntoggleLabel;
            vm.ButtonId = ButtonId;
            vm.SelectedServerId = SelectedServerId;

            var result = viewService.ShowDialog<AddButtonToCamerasDialog>(this, vm);
            if (result.HasValue && result.Value)
            {
                // On confirm, each returned clone replaces the camera with the same id in Cameras,
                // carrying over any button changes made in the dialog.
                foreach (var camera in vm.Cameras)
                {
                    var index = Cameras.IndexOf(Cameras.First(c => c.Id == camera.Id));
                    Cameras[index] = camera;
                }
                
                // The new selection is rebuilt from the clones' IsBound flags, so one bound camera
                // gives a single selection and several give the multiple sentinel.
                SetCameraSelection(vm.Cameras.Where(camera => camera.IsBound).Select(camera => camera.Id));
            }
        }

        private void OpenAddToMultipleMapsDialog()
        {
            var vm = addButtonToMapsDialogViewModelProvider.Invoke();
            // The dialog gets clones of the real maps without the sentinels, while BoundMaps holds
            // the current selection as returned by GetBoundMaps.
            vm.Maps = new ObservableCollection<BindableMapViewModel>(Maps.Where(map => !(map is NoMapSelectedViewModel) && !(map is MultipleMapsSelectedViewModel)).Select(map => (BindableMapViewModel)map.Clone()));
            vm.BoundMaps = GetBoundMaps();
            vm.Button = new Common.Cameras.Data.Button(ButtonId, Label, UntoggleLabel);

            var result = viewService.ShowDialog<AddButtonToMapsDialog>(this, vm);
            if (result.HasValue && result.Value)
            {
                // Only the bound maps' ids come back, and SetMapSelection looks them up again in
                // Maps.
                SetMapSelection(vm.BoundMaps.Select(map => map.Id));
            }
        }

        private IEnumerable<CameraViewModel> GetBoundCameras()
        {
            // Every clone starts unbound, then only the cameras of the current selection are
            // marked bound.
            var cameras = Cameras.Where(c => !(c is MultipleCamerasSelectedViewModel) && !(c is NoCameraSelectedViewModel))
                                                             .Select(c => (CameraViewModel)c.Clone())
                                                             .ToList();
            cameras.ForEach(c => c.IsBound = false);

            if (IsMultipleCameraItemSelected)
            {
                foreach (var camera in MultipleCamerasItem.SelectedCameras)
                {
                    cameras.First(c => c.Id == camera.Id).IsBound = true;
                }
            }
            else
            {
                // With NoCameraItem selected its id 0 is looked up, which normally matches no
                // camera, so nothing is marked.
                var currentCameraViewModel = cameras.FirstOrDefault(c => c.Id == SelectedCameraItem.Id);
                if (currentCameraViewModel != null)
                {
                    currentCameraViewModel.IsBound = true;
                }
            }

            return cameras;
        }

        private IList<BindableMapViewModel> GetBoundMaps()
        {
            // Empty list for no map; a single map is wrapped; for several, the sentinel's own list
            // is returned, not a copy.
            if (IsNoMapItemSelected)
                return new List<BindableMapViewModel>();

            if (!IsMultipleMapItemSelected)
                return new List<BindableMapViewModel>{SelectedMapItem};

            return MultipleMapsItem.SelectedMaps;
        }

        private bool CanArrangeForCamera()
        {
            // Arranging needs exactly one real camera and a non-blank label.
            return !IsNoCameraItemSelected && !IsMultipleCameraItemSelected && !string.IsNullOrWhiteSpace(Label);
        }

        private void ArrangeForCamera()
        {
            var camera = SelectedCameraItem;
            var button = new Button(ButtonId, Label, UntoggleLabel);
            // Button here is the ArrangeButton alias, built from the current id and labels and
            // passed with the camera's existing buttons and name.
            var response = arrangeButtonService.ArrangeForCamera(button, camera.Buttons.To(), camera.Name, this);

            if (!response.WasCanceled)
            {
                // The camera's buttons are replaced with the arranged result only when the
                // arrangement was not cancelled.
                camera.Buttons = new ObservableCollection<Common.Cameras.Data.Button>(response.Buttons.Select(Convert.To));

                // If the arrangement no longer contains this button, the selection falls back to
                // NoCameraItem so the bindings match the camera.
                if (camera.Buttons.All(b => b.ButtonId != ButtonId))
                    SelectedCameraItem = NoCameraItem;
            }
        }
    }
}
