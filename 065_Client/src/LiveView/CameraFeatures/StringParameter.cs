namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Represents a string option. Users can type anything in the text field.
  /// </summary>
  public class StringParameter : ParameterBase
  {
    /// <summary>
    /// Free text entered by the user; sent back as the string DTO's SelectedValue.
    /// </summary>
    public string SelectedValue { get; set; }
  }
}
