namespace Client.Common.UI.Dialogs.Private;

using Client.Common.Cameras.Data;

/// <summary>
/// Wraps the MinimalCameraViewModel with an IsChecked property.
/// </summary>
public class SelectableMinimalCameraModel : SelectableModel<MinimalCameraViewModel>
{
}
