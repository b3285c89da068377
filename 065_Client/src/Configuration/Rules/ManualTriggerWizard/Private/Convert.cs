/*
 * Maps between the rule models of the manual trigger wizard: arrange buttons, wizard Button
 * objects, button configurations, cameras, and binding updates. Most overloads share the name To
 * and are chosen by argument type. The list forms pass the single-item overload as a method group
 * to Select. The binding conversions regroup flat binding lists into one update per camera or per
 * map.
 */
using Client.Configuration.Rules.RuleHandling.Data;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using System.Collections.Generic;
using System.Linq;
using Client.Common;
using Client.Configuration.Rules.ArrangeButtons;
using Client.Configuration.Rules.ButtonHandling;
using Client.Common.Cameras.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
  public static class Convert
  {
    public static CameraViewModel To(CameraDO camera)
    {
      return new CameraViewModel(camera.Id.Value, camera.Name, false);
    }

    public static Button To(ArrangeButtons.ArrangeButton button)
    {
      return new Button(button.ButtonId, button.ButtonLabel,
        button.ButtonUntoggleLabel);
    }

    public static IList<Button> To(IEnumerable<ArrangeButtons.ArrangeButton> buttons)
    {
      // Null in gives null out, while the other list overloads call Select directly on their
      // argument.
      if (buttons == null)
        return null;
      // The explicit type arguments pick the single ArrangeButton overload out of the To method
      // group.
      return buttons.Select<ArrangeButtons.ArrangeButton, Button>(To).ToList();
    }

    public static IList<ArrangeButtons.ArrangeButton> To(IEnumerable<Button> buttons)
    {
      return buttons.Select<Button, ArrangeButtons.ArrangeButton>(To).ToList();
    }

    public static ArrangeButtons.ArrangeButton To(Button button)
    {
      return new ArrangeButtons.ArrangeButton(button.ButtonId, button.ButtonLabel, button.ButtonUntoggleLabel);
    }

    public static ButtonMapBindingUpdate ToButtonMapBindingUpdate(
                      BindableMapViewModel mapViewModel)
    {
      return new ButtonMapBindingUpdate(mapViewModel.Id,
            mapViewModel.ButtonBindings);
    }

    public static IList<Button> To(
      IEnumerable<ButtonConfiguration> buttonConfigurations)
    {
      return buttonConfigurations.Select<ButtonConfiguration, Button>(To).ToList();
    }

    private static Button To(ButtonConfiguration buttonConfiguration)
    {
      return new Button(buttonConfiguration.Id, buttonConfiguration.Label,
          buttonConfiguration.UntoggleLabel);
    }

    public static ButtonCameraBindingUpdate To(CameraViewModel camera)
    {
      // Buttons without an id become -1, so the list keeps one entry per button in order; for
      // example, ids 3, null, 7 give [3, -1, 7].
      List<int> orderedButtonConfigurations = camera.Buttons
        .Select(button => button.ButtonId ?? -1).ToList();
      return new ButtonCameraBindingUpdate
      {
        CameraId = camera.Id,
        OrderedButtonConfigurations = orderedButtonConfigurations
      };
    }

    public static IEnumerable<ButtonCameraBindingUpdate> ToButtonCameraBindingUpdate(
      IEnumerable<ButtonCameraBinding> bindings)
    {
      // Example: bindings (camera 1, button 4), (camera 2, button 5), (camera 1, button 6) give
      // camera 1 with [4, 6] and camera 2 with [5]. Buttons keep their order within each camera.
      // The result is lazy, so bindings is enumerated again for each camera each time the result
      // is read.
      IEnumerable<int> distinctCameras = bindings.Select(b => b.CameraId).Distinct();
      return distinctCameras.Select(cameraId => new ButtonCameraBindingUpdate
        {
          CameraId = cameraId,
          OrderedButtonConfigurations = bindings
            .Where(b => b.CameraId == cameraId)
            .Select(b => b.ButtonConfigurationId)
            .ToList()
        });
    }

    public static IEnumerable<ButtonMapBindingUpdate> ToButtonMapBindingUpdate(
      IEnumerable<ButtonMapBinding> bindings)
    {
      IEnumerable<int> distinctMaps = bindings.Select(b => b.MapId).Distinct();
      // Same grouping as the camera version, but the filtered bindings go to the constructor as a
      // lazy sequence rather than a list.
      return distinctMaps.Select(mapId => new ButtonMapBindingUpdate(
        mapId, bindings.Where(b => b.MapId == mapId)));
    }
  }
}
