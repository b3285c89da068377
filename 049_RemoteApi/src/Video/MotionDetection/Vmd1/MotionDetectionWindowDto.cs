/*
 * Describes one rectangular motion-detection window: its name, whether it is an exclude area, its
 * object size, history and sensitivity, its position and size, and an optional group. Every
 * property has a public setter, so a window can be built empty and filled in, or built in one
 * call.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd1
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class MotionDetectionWindowDto : Dto
  {
    [ DataMember ]
    public string Name { get; set; }

    [ DataMember ]
    public bool IsExclude { get; set; }

    [ DataMember ]
    public int ObjectSize { get; set; }

    [ DataMember ]
    public int History { get; set; }

    [ DataMember ]
    public int Sensitivity { get; set; }

    [ DataMember ]
    public double X { get; set; }

    [ DataMember ]
    public double Y { get; set; }

    [ DataMember ]
    public double Height { get; set; }

    [ DataMember ]
    public double Width { get; set; }

    [ DataMember ]
    public int? Group { get; set; }

    /// <summary>
    /// Leaves every member at its default: Name and Group null, numbers zero and IsExclude false.
    /// </summary>
    public MotionDetectionWindowDto()
    {      
    }

    /// <summary>
    /// Height comes before width in this parameter list, so positional callers must pass them in
    /// that order; all values are stored as given without range checks.
    /// </summary>
    public MotionDetectionWindowDto( string name, 
                                     bool isExclude, 
                                     int objectSize, 
                                     int history, 
                                     int sensitivity, 
                                     double x, double y,
                                     double height, double width,
                                     int? group )
    {
      Name = name;
      IsExclude = isExclude;
      ObjectSize = objectSize;
      History = history;
      Sensitivity = sensitivity;
      X = x;
      Y = y;
      Height = height;
      Width = width;
      Group = group;
    }
  }
}
