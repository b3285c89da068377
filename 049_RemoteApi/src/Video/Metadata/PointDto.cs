/*
 * Holds a fixed 2-D point; DataMember sits on the fields x and y, so the serializer writes the
 * fields rather than the properties with their private setters.
 */
namespace WindowsClientApi.Video.Metadata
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

    public double X { get { return x; } private set { x = value; } }

    public double Y { get { return y; } private set { y = value; } }
  }
}
