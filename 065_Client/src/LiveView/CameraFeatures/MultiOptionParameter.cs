using System.Collections.Generic;

namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// Represents a value with multiple options
  /// </summary>
  public class MultiOptionValue
  {
    /// <summary>
    /// Name is what gets sent to the service; NiceName is only for display.
    /// </summary>
    public MultiOptionValue(string name, string niceName)
    {
      Name = name;
      NiceName = niceName;
    }

    public string Name { get; set; }

    public string NiceName { get; set; }
  }

  /// <summary>
  /// Represents a value with multiple options
  /// </summary>
  public class MultiOptionParameter : ParameterBase
  {
    public IList<MultiOptionValue> Values { get; set; }

    /// <summary>
    /// Holds the Name of the chosen option, not its NiceName.
    /// </summary>
    public string SelectedValue { get; set; }
  }
}
