using Telvonex.UI.Mvvm;

namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// ViewModel that represent a parameter in the view. Can be used to create a list of
  /// of parameters for a feature with parameters.
  /// </summary>
  public abstract class CameraFeatureParameterViewModelBase : ViewModelBase
  {
    /// <summary>
    /// This indicates that the camerafeatures can navigate to the next page, used to enable/disable
    /// the next view when showing a feature with parameters. Must be implemented in each input view corresponding
    /// to a parameter.
    /// </summary>
    public bool CanNavigateToNext { get; set; }

    /// <summary>
    /// The ParameterBase property can be used to know the type (MultiOption, String, Range) and get step, min, max of a range option
    /// </summary>
    public ParameterBase Parameter { get; set; }

    /// <summary>
    /// Additional information about the parameter. Mapped to the tool tip property of a the wizard page
    ///  in the camera features wizard.
    /// </summary>
    public string InfoText { get; set; }
  }
}
