/*
 * Collects motion-detection windows for one configuration; the constructor creates an empty list
 * and AddMotionDetectionWindow appends to it.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd1
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class Vmd1ConfigurationDto : Dto
  {
    public Vmd1ConfigurationDto( )
    {
      MotionDetectionWindows = new List<MotionDetectionWindowDto>( );
    }

    [ DataMember ]
    public IList<MotionDetectionWindowDto> MotionDetectionWindows { get; private set; }

    /// <summary>
    /// Appends the window as given, with no check for null or duplicate windows.
    /// </summary>
    public void AddMotionDetectionWindow( MotionDetectionWindowDto motionDetectionWindow )
    {
      MotionDetectionWindows.Add( motionDetectionWindow );
    }
  }
}
