/*
 * Converts between the manual trigger's button, camera and map view models and the binding and
 * update records, keeps lists of pending binding updates with one entry per camera or map, and
 * works out which cameras or maps a selection covers. A selection is either a single item, a
 * multiple-selection wrapper holding a list, or a no-selection placeholder, and the selection
 * methods handle each of these cases. The view class itself only loads its XAML.
 */
using Client.Configuration.Rules.ArrangeButtons;
using Client.Configuration.Rules.ButtonHandling;
using Client.Configuration.Rules.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Common.Cameras.Data;
using Telvonex.UI.Components;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core;
using System.Collections;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common;
using Button = Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data.Button;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual;

// inside the namespace: the camera rows of Manual.Data, not Triggers.CameraViewModel of the parent namespace
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

public static class ManualTriggerHelper
{
    #region Conversion methods 

    public static CameraViewModel ConvertToCameraViewModel(CameraModel camera)
    {
        // The camera's Id must be non-null, because the cast fails on null. New rows always start
        // unbound.
        return new CameraViewModel(id: (int)camera.Id!, name: camera.Name, isBound: false);
    }

    public static Button ConvertToButton(ArrangeButton button)
    {
        return new Button(button.ButtonId, button.ButtonLabel, button.ButtonUntoggleLabel);
    }

    public static IList<ArrangeButton> ConvertToArrangeButtons(IEnumerable<Button> buttons)
    {
        return buttons.Select(b => new ArrangeButton(b.ButtonId, b.ButtonLabel, b.ButtonUntoggleLabel)).ToList();
    }

    public static ButtonMapBindingUpdate ConvertButtonMapBindingUpdate(BindableMapViewModel map)
    {
        return new ButtonMapBindingUpdate(map.Id, map.ButtonBindings);
    }

    public static IList<Button> ConvertToButtons(IEnumerable<ButtonConfiguration> buttonConfigurations)
    {
        return buttonConfigurations.Select(b => new Button(b.Id, b.Label, b.UntoggleLabel)).ToList();
    }

    public static ButtonCameraBindingUpdate ConvertToButtonCameraBindingUpdate(CameraViewModel camera)
    {
        // Buttons without an id are sent as -1 so the order is kept. For example, ids 4, null, 7
        // become [4, -1, 7].
        List<int> buttonIds = camera.Buttons.Select(button => button.ButtonId ?? -1).ToList();
        return new ButtonCameraBindingUpdate { CameraId = camera.Id, OrderedButtonConfigurations = buttonIds };
    }

    public static IEnumerable<ButtonCameraBindingUpdate> ConvertToButtonCameraBindingUpdate(this IEnumerable<ButtonCameraBinding> bindings)
    {
        // Groups bindings per camera in first-seen order, and each group keeps the input order.
        // For example, (1,a), (2,b), (1,c) gives camera 1: [a, c] and camera 2: [b]. The result is
        // lazy, and the source is walked again for each camera.
        return bindings.Select(b => b.CameraId).Distinct()
            .Select(cameraId => new ButtonCameraBindingUpdate
            {
                CameraId = cameraId,
                OrderedButtonConfigurations = bindings.Where(b => b.CameraId == cameraId).Select(b => b.ButtonConfigurationId).ToList()
            });
    }

    public static IEnumerable<ButtonMapBindingUpdate> ConvertToButtonMapBindingUpdate(this IEnumerable<ButtonMapBinding> bindings)
    {
        // Groups the same way as for cameras but per map, passing each map's bindings as a lazy
        // filter over the source.
        return bindings.Select(b => b.MapId).Distinct()
            .Select(mapId => new ButtonMapBindingUpdate(mapId, bindings.Where(b => b.MapId == mapId)));
    }
    #endregion
    #region ButtonBindings methods

    public static void AddOrUpdateCameraBinding(IList<ButtonCameraBindingUpdate> bindings, ButtonCameraBindingUpdate selectedBinding)
    {
        // An index of -1 means no update exists for this camera yet. Removing and then appending
        // keeps one entry per camera, and the new entry moves to the end of the list.
        int existingBindingIndex = bindings.IndexOf(b => b.CameraId == selectedBinding.CameraId);
        if (existingBindingIndex != -1)
            bindings.RemoveAt(existingBindingIndex);
        bindings.Add(selectedBinding);
    }

    public static void AddOrUpdateMapBinding(IList<ButtonMapBindingUpdate> bindings, ButtonMapBindingUpdate selectedBinding)
    {
        // Works like the camera version, keyed by MapId.
        int existingBindingIndex = bindings.IndexOf(b => b.MapId == selectedBinding.MapId);
        if (existingBindingIndex != -1)
            bindings.RemoveAt(existingBindingIndex);
        bindings.Add(selectedBinding);
    }
    #endregion

    public static bool HasAtleastOneMapSelected(BindableMapViewModel model)
    {
        // A multiple selection counts only when its list is non-empty. Null and the placeholder
        // give false, and any other single map gives true.
        if (model is MultipleMapsSelectedViewModel multipleMapsSelectedViewModel)
            return multipleMapsSelectedViewModel.SelectedMaps.Count > 0;
        return model is not (NoMapSelectedViewModel or null);
    }

    public static bool HasAtleastOneCameraSelected(CameraViewModel model)
    {
        // Uses the same three cases as the map check.
        if (model is MultipleCamerasSelectedViewModel multipleCamerasSelectedViewModel)
            return multipleCamerasSelectedViewModel.SelectedCameras.Count > 0;
        return model is not (NoCameraSelectedViewModel or null);
    }

    public static IEnumerable<CameraViewModel> GetBoundCameras(IConcurrentObservableCollection<CameraViewModel> cameras, CameraViewModel selectedCamera)
    {
        // Placeholder rows are dropped, and the rest are cloned so that setting IsBound does not
        // change the rows in the shared collection.
        List<CameraViewModel> selectableCameras = cameras.Where(c => c is not MultipleCamerasSelectedViewModel and not NoCameraSelectedViewModel)
            .Select(c => (CameraViewModel)c.Clone()).ToList();

        // First unbind all the cameras in the list
        selectableCameras.ForEach(c => c.IsBound = false);

        // Mark selected cameras as IsBound = true
        if (selectedCamera is MultipleCamerasSelectedViewModel selectedCamerasModel)
            foreach (var camera in selectedCamerasModel.SelectedCameras)
            {
                // Cameras are matched by Id. A selected camera missing from the list is skipped.
                CameraViewModel? match = selectableCameras.FirstOrDefault(c => c.Id == camera.Id);
                if (match is not null)
                    match.IsBound = true;
            }
        else
        {
            // A single selection whose Id matches no row leaves every camera unbound.
            CameraViewModel? singleSelectedCamera = selectableCameras.FirstOrDefault(c => c.Id == selectedCamera.Id);
            if (singleSelectedCamera is not null) // should prevent editing cameras to broken ones
                singleSelectedCamera.IsBound = true;
        }
        return selectableCameras;
    }

    public static IList<BindableMapViewModel> GetBoundMaps(BindableMapViewModel selectedMap)
    {
        // Null and the placeholder both give a new empty list.
        if (selectedMap is null || selectedMap is NoMapSelectedViewModel)
            return new List<BindableMapViewModel>();

        if (selectedMap is MultipleMapsSelectedViewModel multiSelectedMap)
            return multiSelectedMap.SelectedMaps;
        return new List<BindableMapViewModel> { selectedMap };
    }
}

/// <summary>
/// Interaction logic for ManualTriggerView.xaml
/// </summary>
public partial class ManualTriggerView : UserControl
{
    public ManualTriggerView()
    {
        InitializeComponent();
    }
}
