/*
 * Builds an editable map button view model from a button configuration, placing it at the
 * binding's saved position, or at 0.5, 0.5 when there is no binding.
 */
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
  internal static class Convert
  {
    private const double DefaultMapPosX = 0.5;
    private const double DefaultMapPosY = 0.5;
    public static EditButtonMapItemControlViewModel ToMapButton(ButtonConfiguration config, ButtonMapBinding binding)
    {
      double posX = DefaultMapPosX;
      double posY = DefaultMapPosY;
      // A null binding means no saved position, so both coordinates keep their defaults.
      if (binding != null)
      {
        posX = binding.PosX;
        posY = binding.PosY;
      }
      return new EditButtonMapItemControlViewModel(config.Id.Value){ Label = config.Label, UntoggleLabel = config.UntoggleLabel, ToolTip = config.ToolTip, PosX = posX, PosY = posY };
    }
  }
}
