using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
  internal static class Convert
  {
    private const double DefaultMapPosX = 0.5;
    private const double DefaultMapPosY = 0.5;
    /// <summary>
    /// Builds the editable map button from a button configuration. A null binding places the button
    /// at the centre of the map, since the default is 0.5 on both axes.
    /// </summary>
    public static EditButtonMapItemControlViewModel ToMapButton(ButtonConfiguration config, ButtonMapBinding binding)
    {
      double num1 = 0.5;
      double num2 = 0.5;
      if (binding != null)
      {
        num1 = binding.PosX;
        num2 = binding.PosY;
      }
      return new EditButtonMapItemControlViewModel(config.Id.Value){ Label = config.Label, UntoggleLabel = config.UntoggleLabel, ToolTip = config.ToolTip, PosX = num1, PosY = num2 };
    }
  }
}
