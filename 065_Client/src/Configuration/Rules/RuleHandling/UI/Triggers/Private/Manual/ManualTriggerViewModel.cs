/*
 * Edits a manual action-button trigger for one server. It loads that server's cameras, maps and
 * existing button configurations, and lets the user either create a new button or reuse an
 * existing one. It then binds the button to a camera selection and a map selection.
 * InitializeInternalAsync fills the camera and map lists, sets Trigger, restores the selections
 * and then loads the buttons. Changing UseExisting or SelectedButtonConfiguration replaces
 * Trigger.ButtonConfiguration and recomputes which camera and map are selected.
 * TryGetAndValidateAsync validates and then writes camera and map binding updates onto Trigger,
 * flagging them as updated only for a new button or when the bindings differ from the server
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Rules.ArrangeButtons;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.ManualTriggerWizard;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Dialogs;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual;

// inside the namespace: the camera rows of Manual.Data, not Triggers.CameraViewModel of the parent namespace
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

/// <summary>
/// Represents a view model for manual action buttons and handles interactions with the user interface.
/// This class manages the display and behavior of two distinct types of action buttons: Action Buttons and Toggle Buttons,
/// providing the necessary properties and methods for the GUI to display and bind elements accordingly.
/// </summary>
internal class ManualTriggerViewModel: StandardSelectableTriggerViewModelBase
{
    #region Fields

    /// <summary>
    /// Placeholder rows with Id 0. They are static, so one object serves every instance of this
    /// view model. NoCameraItem always sits at index 0 of Cameras, and MultipleCamerasItem is
    /// appended only while more than one camera is bound.
    /// </summary>
    private static readonly NoCameraSelectedViewModel NoCameraItem = new(0, string.Empty);
    private static readonly MultipleCamerasSelectedViewModel MultipleCamerasItem = new(0, Resources.MultipleSelected);

    /// <summary>
    /// Map counterparts of the camera placeholders, handled the same way in Maps by SetSelectedMap.
    /// </summary>
    private static readonly NoMapSelectedViewModel NoMapItem =
        new(0, string.Empty);

    private static readonly MultipleMapsSelectedViewModel MultipleMapsItem =
        new(0, Resources.MultipleSelected);

    private readonly IArrangeButtonService arrangeButtonService;
    private readonly ICameraCacheService cameraCacheService;
    private readonly IViewCacheService viewCacheService;
    private readonly IButtonConfigurationService buttonConfigurationService;
    private readonly IViewService viewService;
    /// <summary>
    /// Each factory is called every time its dialog is opened, in OpenAddToMultipleCamerasDialog
    /// and OpenAddToMultipleMapsDialog.
    /// </summary>
    private readonly Func<IAddButtonToCamerasDialogViewModel> addButtonToCamerasDialogViewModelProvider;
    private readonly Func<IAddButtonToMapsDialogViewModel> addButtonToMapsDialogViewModelProvider;

    #endregion

    #region .ctor

    public ManualTriggerViewModel(
        IArrangeButtonService arrangeButtonService,
        ICameraCacheService cameraCacheService,
        IViewCacheService viewCacheService,
        IButtonConfigurationService buttonConfigurationService,
        IViewService viewService,
        Func<IAddButtonToCamerasDialogViewModel> addButtonToCamerasDialogViewModelProvider,
        Func<IAddButtonToMapsDialogViewModel> addButtonToMapsDialogViewModelProvider)
        : base(
            Resources.AddTriggerDialog_ActionButton,
            Resources.AddTriggerDialog_ActionButton,
            Resources.AddTriggerDialog_ManualButtonTriggerDescription,
            TriggerType.ManualButtonTrigger,
            "action_button",
            UserInteractionTelemetryResources.ActionButton,
            "create-action-button-triggers")
    {
        this.arrangeButtonService = arrangeButtonService;
        this.cameraCacheService = cameraCacheService;
        this.viewCacheService = viewCacheService;
        this.buttonConfigurationService = buttonConfigurationService;
        this.viewService = viewService;
        this.addButtonToCamerasDialogViewModelProvider = addButtonToCamerasDialogViewModelProvider;
        this.addButtonToMapsDialogViewModelProvider = addButtonToMapsDialogViewModelProvider;

        // A label is required for every button.
        RegisterValidators(
            () => Label,
            new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterText));

        // UntoggleLabel gets the same non-empty rule, registered together with the IsToggleButton
        // expression so that the rule is tied to the toggle state.
        RegisterValidators(
            () => UntoggleLabel,
            () => IsToggleButton,
            new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterText));

        MultipleCamerasCommand = new RelayCommand(OpenAddToMultipleCamerasDialog);
        MultipleMapsCommand = new RelayCommand(OpenAddToMultipleMapsDialog);

        // CanArrangeForCamera runs the full Validate on every CanExecute check, so the arrange
        // command is only available for a valid trigger with one real camera.
        ArrangeForCameraCommand =
            new RelayCommand(
                ArrangeForCamera,
                CanArrangeForCamera);
    }

    #endregion 

    #region ViewModel Properties

    /// <summary>
    /// Filled by RefreshButtonsAsync with the server's configurations, sorted by LabelDisplayText.
    /// </summary>
    public IConcurrentObservableCollection<ButtonConfiguration> ButtonConfigurations { get; } = new ConcurrentObservableCollection<ButtonConfiguration>();

    /// <summary>
    /// Row 0 is NoCameraItem, then the server's cameras with the buttons already bound to them,
    /// then MultipleCamerasItem at the end while several cameras are bound.
    /// </summary>
    public IConcurrentObservableCollection<CameraViewModel> Cameras { get; } = new ConcurrentObservableCollection<CameraViewModel>();

    public IConcurrentObservableCollection<BindableMapViewModel> Maps { get; } = new ConcurrentObservableCollection<BindableMapViewModel>();

    #endregion

    #region Bound Properties

    public ICommand ArrangeForCameraCommand { get; }

    public ICommand MultipleCamerasCommand { get; }

    public ICommand MultipleMapsCommand { get; }

    public ManualTriggerModel Trigger
    {
        get => Get<ManualTriggerModel>();
        set => Set(value);
    }

    /// <summary>
    /// Setting this immediately rebuilds Trigger.ButtonConfiguration through
    /// RefreshButtonConfigurationValues. InitializeInternalAsync therefore sets it only after
    /// Trigger, UseExisting and the lists are ready.
    /// </summary>
    public ButtonConfiguration? SelectedButtonConfiguration
    {
        get => Get<ButtonConfiguration?>();
        set
        {
            Set(value);
            RefreshButtonConfigurationValues();
        }
    }

    public CameraViewModel SelectedCamera
    {
        get => Get<CameraViewModel>();
        set
        {
            Set(value);

            // The arrange link depends on the selected camera's buttons, so it is re-announced on
            // every selection change.
            OnPropertyChanged(nameof(ArrangeCameraButtonLinkVisibility));
        }
    }

    public BindableMapViewModel SelectedMap
    {
        get => Get<BindableMapViewModel>();
        set => Set(value);
    }

    /// <summary>
    /// True means the trigger holds a clone of SelectedButtonConfiguration. False means it holds a
    /// fresh unsaved button created in RefreshButtonConfigurationValues.
    /// </summary>
    public bool UseExisting
    {
        get => Get<bool>();
        set
        {
            Set(value);
            RefreshButtonConfigurationValues();
        }
    }

    public bool IsCreateNewEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsUseExistingEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Stored only on Trigger.ButtonConfiguration. While that is null the getter returns null and
    /// the setter is ignored without raising a change.
    /// </summary>
    public string? Label
    {
        get => Trigger?.ButtonConfiguration?.Label;

        set
        {
            if (Trigger?.ButtonConfiguration is null)
            {
                return;
            }

            Trigger.ButtonConfiguration.Label = value;
            OnPropertyChanged();
        }
    }

    public string? UntoggleLabel
    {
        get => Trigger?.ButtonConfiguration?.UntoggleLabel;

        set
        {
            if (Trigger?.ButtonConfiguration is null)
            {
                return;
            }

            Trigger.ButtonConfiguration.UntoggleLabel = value;
            OnPropertyChanged();
        }
    }

    public bool IsToggleButton
    {
        get => Trigger?.ButtonConfiguration?.IsToggleButton ?? false;

        set
        {
            if (Trigger?.ButtonConfiguration is null)
            {
                return;
            }

            Trigger.ButtonConfiguration.IsToggleButton = value;

            // A non-toggle button always ends up with TriggerOnToggled set to true, matching the
            // default given to new triggers.
            if (!value)
            {
                Trigger.TriggerOnToggled = true;
            }

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Outside edit mode this is always true. In edit mode it is true only for a trigger that is a
    /// new database model, and false when Trigger is null.
    /// </summary>
    public bool IsButtonSelectionVisible => IsEditMode ? Trigger?.IsNewDatabaseModel() ?? false : true;

    /// <summary>
    /// Examples: UseExisting true gives false; UseExisting false and not editing gives true;
    /// UseExisting false while editing gives whether the trigger is a new database model.
    /// </summary>
    public bool IsButtonTypeSelectionEnabled => !UseExisting ? IsEditMode ? Trigger?.IsNewDatabaseModel() == true : true : false;

    /// <summary>
    /// Visible only when the selected camera already has some button other than this trigger's own.
    /// Hidden is used otherwise, including when no camera is selected.
    /// </summary>
    public Visibility ArrangeCameraButtonLinkVisibility => SelectedCamera?.HasAnyButtonsExcept(Trigger?.ButtonConfiguration?.Id) == true ? Visibility.Visible : Visibility.Hidden;

    #endregion

    #region Bound private properties

    private bool IsEditMode
    {
        get => Get<bool>();
        set => Set(value);
    }

    #endregion bound private properties

    #region Base override methods

    /// <inheritdoc />
    public override Task<(bool IsValid, TriggerModel? Trigger)> TryGetAndValidateAsync(AggregatedRuleModel parentRule, IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities, IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // On failure the trigger is still returned, but its binding updates are left untouched.
        if (!Validate())
        {
            return Task.FromResult((false, (TriggerModel?)Trigger));
        }

        // Bindings are computed only after validation succeeds, cameras first and then maps. Both
        // read the current Trigger.ButtonConfiguration.Id.
        SetTriggerCameraBindings();
        SetTriggerMapBindings();

        return Task.FromResult((true, (TriggerModel?)Trigger));
    }

    /// <inheritdoc />
    public override void Refresh(
        AggregatedRuleModel rule,
        TriggerModel? modelToEdit,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
        IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        // A rule may hold only one manual button trigger. When editing, the trigger's own entry is
        // excluded by Id so that it stays enabled.
        if (modelToEdit is ManualTriggerModel trigger)
        {
            IsEnabled = !rule.Triggers.Any(t => t.TriggerType == TriggerType.ManualButtonTrigger && t.Id != trigger.Id);
        } 
        else
        {
            IsEnabled = !rule.Triggers.Any(t => t.TriggerType == TriggerType.ManualButtonTrigger);
        }
        Tooltip = IsEnabled ? Resources.AddTriggerDialog_ActionButton : Resources.AddTriggerDialog_RuleCanOnlyHaveOneActionButton;
    }

    /// <inheritdoc />
    protected override bool OnValidate()
    {
        // Valid when reuse either is off or has a configuration chosen, and the helpers find at
        // least one map or one camera selected.
        return
            (!UseExisting || SelectedButtonConfiguration is not null) &&
            (ManualTriggerHelper.HasAtleastOneMapSelected(SelectedMap) ||
            ManualTriggerHelper.HasAtleastOneCameraSelected(SelectedCamera));
    }

    /// <inheritdoc />
    protected override async Task InitializeInternalAsync(
        AggregatedRuleModel parentRule,
        TriggerModel? modelToEdit,
        IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
        IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
    {
        LoadingMessage = Resources.ManualTrigger_GetConfiguration;
        // IsEditMode is set first because IsButtonSelectionVisible and
        // IsButtonTypeSelectionEnabled read it.
        IsEditMode = modelToEdit is not null;

        // The model being edited is used as it is. A new trigger starts with TriggerOnToggled
        // true, matching the non-toggle default.
        Trigger = modelToEdit as ManualTriggerModel ??
                  new ManualTriggerModel(null, null, ServerId) { TriggerOnToggled = true };

        // Reuse is forced for multi-configuration rules, or when the trigger already carries a
        // button with a nonzero id. The setter runs RefreshButtonConfigurationValues, which gives
        // a trigger with no button a default new one when UseExisting is false.
        UseExisting = parentRule.IsMultiConfiguration || IsExistingButtonId(Trigger.ButtonConfiguration?.Id);

        // The lists must be filled before SetSelectedCamera and SetSelectedMap, because those look
        // rows up by id and fall back to the placeholders.
        RefreshCameras();
        RefreshMaps();

        SetSelectedCamera();
        SetSelectedMap();

        // If loading fails, ErrorMessage is set and the exception propagates, so the selection and
        // enable flags below are not set.
        await RefreshButtonsAsync();

        // A new trigger that already points at an existing button keeps that exact instance as the
        // selection. The setter then clones it into Trigger.ButtonConfiguration.
        if (UseExisting && Trigger.IsNewDatabaseModel() && Trigger.ButtonConfiguration is not null && IsExistingButtonId(Trigger.ButtonConfiguration.Id))
        {
            SelectedButtonConfiguration = Trigger.ButtonConfiguration;
        }
        else
        {
            // CopiedButtonId wins over the trigger's own button id. For example, CopiedButtonId 7
            // selects server button 7, or falls back to the trigger's configuration if 7 is not
            // listed. With neither id set, the first sorted button is selected, or null when the
            // list is empty.
            var selectedButtonId = Trigger.CopiedButtonId ?? Trigger.ButtonConfiguration?.Id;

            SelectedButtonConfiguration = selectedButtonId.HasValue ? ButtonConfigurations.FirstOrDefault(button => button.Id == selectedButtonId) ?? Trigger.ButtonConfiguration : ButtonConfigurations.FirstOrDefault();
        }

        // Reuse is offered only for new triggers when at least one server button exists.
        // Create-new is offered only for new triggers outside multi-configuration rules.
        IsUseExistingEnabled = Trigger.IsNewDatabaseModel() && ButtonConfigurations.Any();
        IsCreateNewEnabled = Trigger.IsNewDatabaseModel() && !parentRule.IsMultiConfiguration;
    }

    #endregion

    #region Refresh methods

    private void RefreshCameras()
    {
        Cameras.Clear();
        // Only cameras of this trigger's server are listed. Each row is given the buttons already
        // bound to that camera.
        Cameras.AddRange(
            cameraCacheService.CameraList.Where(c => c.ServerId == ServerId)
                .Select(ManualTriggerHelper.ConvertToCameraViewModel));

        foreach (var camera in Cameras)
        {
            var buttons =
                buttonConfigurationService.GetCameraButtons(camera.Id, ServerId);
            camera.Buttons.AddRange(ManualTriggerHelper.ConvertToButtons(buttons));
        }

        // The placeholder is inserted after the loop, so it carries no buttons.
        Cameras.Insert(0, NoCameraItem);
    }

    private void RefreshMaps()
    {
        Maps.Clear();
        // The map rows are the MapViewFrame views under the server root, shown by id and name.
        Maps.AddRange(
            viewCacheService.GetServerRoot(ServerId).FindViews<MapViewFrame>()
                .Select(map => new BindableMapViewModel(map.Id!.Value, map.Name)));

        Maps.Insert(0, NoMapItem);
    }

    private async Task RefreshButtonsAsync()
    {
        // Cleared before the await, so the list stays empty while the request runs.
        ButtonConfigurations.Clear();

        try
        {
            var getButtonConfigurationsResult =
                await buttonConfigurationService.GetAllFromServerAsync(ServerId, CancellationToken.None);

            if (getButtonConfigurationsResult is not null)
            {
                // A null result leaves the list empty without raising an error.
                ButtonConfigurations.AddRange(getButtonConfigurationsResult
                    .OrderBy(buttonConfiguration => buttonConfiguration?.LabelDisplayText));
            }
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            ErrorMessage = Resources.ManualTrigger_GetConfiguration_Failed;
            throw;
        }
    }

    /// <summary>
    /// Both null and 0 mean a button without a server id, the same test as isNewButton in the
    /// binding methods.
    /// </summary>
    private static bool IsExistingButtonId(int? buttonId)
    {
        return buttonId != null && buttonId != 0;
    }

    private void RefreshButtonConfigurationValues()
    {
        // Guards setter calls made before InitializeInternalAsync assigns Trigger.
        if (Trigger is null)
        {
            return;
        }

        // A fresh button is created only when switching to create-new while the trigger holds none
        // or holds a saved button. An unsaved button that is already there is kept along with its
        // edited labels.
        if (!UseExisting &&
            (Trigger.ButtonConfiguration is null ||
             IsExistingButtonId(Trigger.ButtonConfiguration.Id)))
        {
            Trigger.ButtonConfiguration = new ButtonConfiguration(
                null,
                ServerId,
                0,
                Resources.ManualTriggerWizard_DefaultButtonLabel,
                null,
                false,
                null,
                ButtonState.Untoggled);
        }
        else if (UseExisting && SelectedButtonConfiguration is not null)
        {
            // Cloned so that label edits do not change the entry shown in ButtonConfigurations.
            Trigger.ButtonConfiguration =
                SelectedButtonConfiguration.Clone();
        }

        // The bound cameras and maps depend on the button id, so the selections are recomputed
        // after the button changes.
        SetSelectedCamera();
        SetSelectedMap();

        // These values all derive from Trigger.ButtonConfiguration or UseExisting, so the UI must
        // be told they changed.
        OnPropertiesChanged(nameof(Label), nameof(UntoggleLabel), nameof(IsToggleButton), nameof(IsButtonSelectionVisible), nameof(IsButtonTypeSelectionEnabled));
    }

    private void SetSelectedMap(IEnumerable<int>? mapIds = null)
    {
        // Map ids come from the argument (a dialog result) if given. Otherwise, once map bindings
        // were updated, they are the maps whose pending bindings name this button or an id of 0 or
        // less. Otherwise they are the server's maps for CopiedButtonId or the button id, or an
        // empty list when neither exists.
        mapIds ??= Trigger.IsMapBindingsUpdated
            ? Trigger.ButtonMapBindingUpdates
                .Where(mb => mb.Bindings.Any(b => b.ButtonConfigurationId == (Trigger.ButtonConfiguration?.Id ?? 0) || b.ButtonConfigurationId <= 0))
                .Select(b => b.MapId).Distinct()
            : (Trigger.CopiedButtonId ?? Trigger.ButtonConfiguration?.Id) is { } selectedButtonId
                ? buttonConfigurationService.GetMaps(selectedButtonId,
                    ServerId)
                : new List<int>();

        // Examples: ids {3} select map 3, or NoMapItem if it is not listed; ids {3,5} select
        // MultipleMapsItem holding those two rows; no ids select NoMapItem.
        if (mapIds.Count() == 1)
        {
            var mapId = mapIds.First();
            SelectedMap = Maps.FirstOrDefault(m => m.Id == mapId) ?? NoMapItem;
            Maps.Remove(MultipleMapsItem);
        }
        else if (mapIds.Count() > 1)
        {
            MultipleMapsItem.SelectedMaps = Maps.Where(c => mapIds.Contains(c.Id)).ToList();
            // Removing before adding keeps exactly one MultipleMapsItem, always at the end of
            // Maps.
            Maps.Remove(MultipleMapsItem);
            Maps.Add(MultipleMapsItem);
            SelectedMap = MultipleMapsItem;
        }
        else
        {
            SelectedMap = NoMapItem;
            Maps.Remove(MultipleMapsItem);
        }
    }

    private void SetSelectedCamera(IEnumerable<int>? cameraIds = null)
    {
        // The camera ids are resolved in the same order as in SetSelectedMap, except that pending
        // camera updates are matched through their ordered button configuration ids.
        cameraIds ??= Trigger.IsCameraBindingsUpdated
              ? Trigger.ButtonCameraBindingUpdates
                  .Where(cb => cb.OrderedButtonConfigurations.Any(id => id == (Trigger.ButtonConfiguration?.Id ?? 0) || id <= 0))
                  .Select(b => b.CameraId).Distinct()
              : (Trigger.CopiedButtonId ?? Trigger.ButtonConfiguration?.Id) is { } selectedButtonId
                  ? buttonConfigurationService.GetCameras(
                      selectedButtonId, ServerId)
                  : new List<int>();

        // Same three cases as for maps. A single id that is not in Cameras falls back to
        // NoCameraItem.
        if (cameraIds.Count() == 1)
        {
            var cameraId = cameraIds.First();
            SelectedCamera= Cameras.FirstOrDefault(c => c.Id == cameraId) ?? NoCameraItem;
            Cameras.Remove(MultipleCamerasItem);
        }
        else if (cameraIds.Count() > 1)
        {
            MultipleCamerasItem.SelectedCameras = Cameras.Where(c => cameraIds.Contains(c.Id)).ToList();
            // The placeholder is moved to the end and reselected only when it is not already
            // selected and present. Otherwise only its SelectedCameras list is refreshed in place.
            if (SelectedCamera != MultipleCamerasItem || !Cameras.Contains(MultipleCamerasItem))
            {
                Cameras.Remove(MultipleCamerasItem);
                Cameras.Add(MultipleCamerasItem);
                SelectedCamera = MultipleCamerasItem;
            }
        }
        else
        {
            SelectedCamera = NoCameraItem;
            Cameras.Remove(MultipleCamerasItem);
        }
    }

    #endregion

    #region Trigger set binding methods

    /// <summary>
    /// Starts from the other buttons' bindings on cameras this button was on, then adds this button
    /// for each selected camera. With no camera selected, only those other bindings remain, so this
    /// button's camera bindings are dropped.
    /// </summary>
    private void SetTriggerCameraBindings()
    {
        IList<ButtonCameraBindingUpdate>? cameraBindingUpdates = null;

        if (SelectedCamera is MultipleCamerasSelectedViewModel multipleCamerasSelectedViewModel)
        {
            cameraBindingUpdates = GetOtherAffectedCameraBindings();

            foreach (var camera in multipleCamerasSelectedViewModel.SelectedCameras)
            {
                // Puts the current labels into the camera row's buttons before the row is
                // converted into a binding update.
                camera.AddOrReplaceButton(
                    new Button(
                        Trigger.ButtonConfiguration.Id,
                        Label,
                        UntoggleLabel));

                ManualTriggerHelper.AddOrUpdateCameraBinding(cameraBindingUpdates, ManualTriggerHelper.ConvertToButtonCameraBindingUpdate(camera));
            }
        }
        else if (SelectedCamera is NoCameraSelectedViewModel or null)
        {
            cameraBindingUpdates = GetOtherAffectedCameraBindings();
        }
        else
        {
            cameraBindingUpdates = GetOtherAffectedCameraBindings();
            SelectedCamera.AddOrReplaceButton(
                new Button(
                    Trigger.ButtonConfiguration.Id,
                    Label,
                    UntoggleLabel));

            ManualTriggerHelper.AddOrUpdateCameraBinding(cameraBindingUpdates, ManualTriggerHelper.ConvertToButtonCameraBindingUpdate(SelectedCamera));
        }

        // A null or 0 id marks a new button, whose bindings are always flagged as updated.
        var isNewButton = (Trigger.ButtonConfiguration?.Id ?? 0) == 0;
        // The comparison baseline is the full previous state, including this button's own
        // bindings.
        var preExistingCameraBindingUpdates = GetAllPreviousCameraBindings().ConvertToButtonCameraBindingUpdate().ToList();

        Trigger.IsCameraBindingsUpdated = isNewButton || ButtonBindingComparer.HasCameraBindingsChanged(cameraBindingUpdates, preExistingCameraBindingUpdates);
        // The list is stored even when unchanged. SetSelectedCamera reads it only when
        // IsCameraBindingsUpdated is true.
        Trigger.ButtonCameraBindingUpdates = cameraBindingUpdates;
    }

    /// <summary>
    /// Mirrors SetTriggerCameraBindings, with AddButtonsToMap placing this button on each selected
    /// map.
    /// </summary>
    private void SetTriggerMapBindings()
    {
        IList<ButtonMapBindingUpdate>? mapBindingUpdates = null;

        if (SelectedMap is MultipleMapsSelectedViewModel multipleMapsSelectedViewModel)
        {
            mapBindingUpdates = GetOtherAffectedMapBindings();

            foreach (var map in multipleMapsSelectedViewModel.SelectedMaps)
            {
                AddButtonsToMap(map);
                ManualTriggerHelper.AddOrUpdateMapBinding(mapBindingUpdates, ManualTriggerHelper.ConvertButtonMapBindingUpdate(map));
            }
        }
        else if (SelectedMap is NoMapSelectedViewModel or null)
        {
            mapBindingUpdates = GetOtherAffectedMapBindings();
        }
        else
        {
            mapBindingUpdates = GetOtherAffectedMapBindings();
            AddButtonsToMap(SelectedMap);
            ManualTriggerHelper.AddOrUpdateMapBinding(mapBindingUpdates, ManualTriggerHelper.ConvertButtonMapBindingUpdate(SelectedMap));
        }

        var isNewButton = (Trigger.ButtonConfiguration?.Id ?? 0) == 0;
        var preExistingMapBindingUpdates = GetAllPreviousMapBindings().ConvertToButtonMapBindingUpdate().ToList();

        Trigger.IsMapBindingsUpdated = isNewButton || ButtonBindingComparer.HasMapBindingsChanged(mapBindingUpdates, preExistingMapBindingUpdates);

        Trigger.ButtonMapBindingUpdates = mapBindingUpdates;
    }

    #endregion

    #region Helper

    /// <summary>
    /// The source is every binding on every camera this button is currently bound to, so other
    /// buttons sharing those cameras keep their bindings.
    /// </summary>
    private IList<ButtonCameraBindingUpdate> GetOtherAffectedCameraBindings()
    {
        return
            GetAllPreviousCameraBindings().Where(b => b.ButtonConfigurationId != Trigger.ButtonConfiguration.Id) //Don´t override bindings set to the current button
                .ConvertToButtonCameraBindingUpdate()
                .ToList();
    }

    private IList<ButtonMapBindingUpdate> GetOtherAffectedMapBindings()
    {
        return
            GetAllPreviousMapBindings().Where(b => b.ButtonConfigurationId != Trigger.ButtonConfiguration.Id) //Don´t override bindings set to the current button
                .ConvertToButtonMapBindingUpdate()
                .ToList();
    }

    /// <summary>
    /// Returns empty for a button without an id. Otherwise it collects, for each camera the button
    /// is on, all bindings of that camera, whichever button they belong to.
    /// </summary>
    private IList<ButtonCameraBinding> GetAllPreviousCameraBindings()
    {
        if (Trigger?.ButtonConfiguration?.Id is null)
        {
            return new List<ButtonCameraBinding>();
        }

        // Get complete array of cameras this button is configured for
        var buttonCameras = buttonConfigurationService.GetCameras(Trigger.ButtonConfiguration.Id.Value, ServerId);

        List<ButtonCameraBinding> fullCameraBindingStates = [];
        foreach (var cameraId in buttonCameras)
        {
            fullCameraBindingStates.AddRange(buttonConfigurationService.GetCameraBindings(cameraId, ServerId));
        }

        return fullCameraBindingStates;
    }

    /// <summary>
    /// Same as the camera version, but for the maps the button is on.
    /// </summary>
    private IList<ButtonMapBinding> GetAllPreviousMapBindings()
    {
        if (Trigger?.ButtonConfiguration?.Id is null)
        {
            return new List<ButtonMapBinding>();
        }

        // Get complete array of maps this button is configured for
        var buttonMaps = buttonConfigurationService.GetMaps(Trigger.ButtonConfiguration.Id.Value, ServerId);

        List<ButtonMapBinding> fullMapBindingStates = [];
        foreach (var mapId in buttonMaps)
        {
            fullMapBindingStates.AddRange(buttonConfigurationService.GetMapBindings(mapId, ServerId));
        }

        return fullMapBindingStates;
    }

    private void AddButtonsToMap(BindableMapViewModel? map)
    {
        if (map is null)
        {
            return;
        }

        // Each call replaces the map's bindings with a fresh server copy, discarding earlier local
        // changes.
        map.ButtonBindings = buttonConfigurationService.GetMapBindings(map.Id, ServerId).ToList();

        if (map.ButtonBindings.All(b => b.ButtonConfigurationId != Trigger.ButtonConfiguration.Id))
        {
            // An unsaved button gets id 0 here. The arrange service picks the next free position
            // from the map's existing bindings, starting from the new binding's coordinates.
            var newBinding = new ButtonMapBinding(Trigger.ButtonConfiguration.Id.GetValueOrDefault(), map.Id);
            arrangeButtonService.SetNextAvailablePositionOnMap(newBinding, map.ButtonBindings, newBinding.PosX, newBinding.PosY);
            map.ButtonBindings.Add(newBinding);
        }
    }

    private void OpenAddToMultipleCamerasDialog()
    {
        var viewModel = addButtonToCamerasDialogViewModelProvider();
        // The dialog receives camera rows marked as bound according to the current selection.
        viewModel.Cameras.AddRange(ManualTriggerHelper.GetBoundCameras(Cameras, SelectedCamera));
        viewModel.ButtonLabel = Label;
        viewModel.ButtonUntoggleLabel = UntoggleLabel;
        viewModel.ButtonId = Trigger?.ButtonConfiguration?.Id;
        viewModel.SelectedServerId = ServerId;

        if (viewService.ShowDialog<AddButtonToCamerasDialog>(this, viewModel) == true)
        {
            // Confirmed rows replace the rows with the same Id in Cameras, so the button changes
            // made in the dialog carry over.
            foreach (var camera in viewModel.Cameras)
            {
                var index =
                    Cameras.IndexOf(Cameras.First(c => c.Id == camera.Id));
                Cameras[index] = camera;
            }

            // The bound ids are passed explicitly, which bypasses the trigger-based lookup in
            // SetSelectedCamera.
            SetSelectedCamera(viewModel.Cameras
                .Where(camera => camera.IsBound)
                .Select(camera => camera.Id).ToList());
        }
    }

    private void OpenAddToMultipleMapsDialog()
    {
        var viewModel = addButtonToMapsDialogViewModelProvider();
        // Placeholders are left out, and real maps are cloned so the dialog edits copies rather
        // than the rows in Maps.
        viewModel.Maps.AddRange(Maps
            .Where(map => map is not NoMapSelectedViewModel &&
                          map is not MultipleMapsSelectedViewModel)
            .Select(map => (BindableMapViewModel)map.Clone()));
        viewModel.BoundMaps = ManualTriggerHelper.GetBoundMaps(SelectedMap);
        viewModel.Button =
            new Button(Trigger?.ButtonConfiguration?.Id, Label, UntoggleLabel);

        if (viewService.ShowDialog<AddButtonToMapsDialog>(this, viewModel) == true)
        {
            SetSelectedMap(viewModel.BoundMaps
                .Select(map => map.Id).ToList());
        }
    }

    #endregion

    #region Arrange Commands

    /// <summary>
    /// Arranging works on one real camera only, so both placeholders and a missing selection
    /// disable it.
    /// </summary>
    private bool CanArrangeForCamera()
        => Validate() &&
           SelectedCamera is not null &&
           SelectedCamera is not NoCameraSelectedViewModel &&
           SelectedCamera is not MultipleCamerasSelectedViewModel;

    private void ArrangeForCamera()
    {
        var button = new ArrangeButton(Trigger?.ButtonConfiguration?.Id, Label, UntoggleLabel);

        // The service receives the camera's current buttons plus this button and returns the
        // arranged list, or a cancel flag.
        var result = arrangeButtonService.ArrangeForCamera(button,
            ManualTriggerHelper.ConvertToArrangeButtons(SelectedCamera!.Buttons), SelectedCamera!.Name, this);

        if (!result.WasCanceled)
        {
            // The camera's buttons are replaced with the arranged list. If this trigger's button
            // was removed there, the selection falls back to NoCameraItem.
            SelectedCamera.Buttons.Clear();
            SelectedCamera.Buttons.AddRange(
                result.Buttons.Select<ArrangeButton, Button>(ManualTriggerHelper.ConvertToButton));

            if (SelectedCamera.Buttons.All(b => b.ButtonId != Trigger?.ButtonConfiguration?.Id))
            {
                SelectedCamera = NoCameraItem;
            }
        }
    } 

    #endregion
}
