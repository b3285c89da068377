/*
 * Holds an include polygon and an exclude polygon as point lists. The lists are stored as given,
 * may be null and can be replaced later. Unlike its neighbours, the class does not derive from
 * Dto.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd2
{
  using System.Collections.Generic;
  using System.Runtime.Serialization;

  [ DataContract ]
  public class Vmd2ConfigurationDto
  {
    public Vmd2ConfigurationDto( IList< PointDto > includePolygon,
                                 IList< PointDto > excludePolygon )
    {
      IncludePolygon = includePolygon;
      ExcludePolygon = excludePolygon;
    }

    [ DataMember ]
    public IList< PointDto > IncludePolygon { get; set; }

    [ DataMember ]
    public IList< PointDto > ExcludePolygon { get; set; }
  }
}
