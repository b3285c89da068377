using System.Collections.Generic;

namespace Client.LiveView.CameraFeatures
{
  /// <summary>
  /// This feature represents a group in the camera feature API. A group contains additional groups and features. 
  /// </summary>
  public class CameraFeatureGroup
  {
    /// <summary>
    /// Lists are stored as given, without copying; the converter always passes non-null lists.
    /// </summary>
    public CameraFeatureGroup(
      string name,
      string niceName,
      IList<CameraFeatureGroup> featureGroups,
      IList<CameraFeature> features)
    {
      Name = name;
      NiceName = niceName;
      FeatureGroups = featureGroups;
      Features = features;
    }

    public string Name { get; set; }

    public string NiceName { get; set; }

    public IList<CameraFeature> Features { get; set; }

    public IList<CameraFeatureGroup> FeatureGroups { get; set; }
  }
}
