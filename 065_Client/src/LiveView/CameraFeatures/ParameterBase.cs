/*
 * Shared fields for all parameter kinds; ParameterType tags the concrete kind, and outbound
 * conversion switches on it.
 */
namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Represents the parameter type
  /// </summary>
  public abstract class ParameterBase
  {
    public string ParameterName { get; set; }

    public string NiceName { get; set; }

    public string DefaultValue { get; set; }

    public ParameterType ParameterType { get; set; }
  }
}
