using System.Collections.Generic;

namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Represents a DTO that is sent to the service when executing a command
  /// </summary>
  public class CameraFeatureCommandParameter
  {
    /// <summary>
    /// Bundles the user's parameter inputs with the feature they apply to, for the command that
    /// runs it.
    /// </summary>
    public CameraFeatureCommandParameter(IList<CameraFeatureParameterViewModelBase> parameters, CameraFeature feature)
    {
      Parameters = parameters;
      Feature = feature;
    }

    public IList<CameraFeatureParameterViewModelBase> Parameters { get; set; }

    public CameraFeature Feature { get; set; }
  }
}
