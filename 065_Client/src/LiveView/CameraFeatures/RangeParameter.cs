namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Represents a range parameter with minimum value, maximum value and step.
  /// </summary>
  public class RangeParameter : ParameterBase
  {
    /// <summary>
    /// Copied from the DTO's Max; Minimum and Step come from Min and Step.
    /// </summary>
    public double Maximum { get; set; }

    public double Minimum { get; set; }

    public double Step { get; set; }

    public double SelectedValue { get; set; }
  }
}
