/*
 * Holds a 2-D point serialized through its fields x and y; unlike the smart-search point, its
 * properties have public setters, so it can change after construction.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd2
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class PointDto : Dto
  {
    [ DataMember ]
    private double x;
    [ DataMember ]
    private double y;

    public PointDto( double x, 
                     double y )
    {
      this.x = x;
      this.y = y;
    }

    public double X
    {
      get { return x; }
      set { x = value; }
    }

    public double Y
    {
      get { return y; }
      set { y = value; }
    }
  }
}
