namespace WindowsClientApi.Video.Metadata
{
  using System.Runtime.Serialization;
  using Common;

  [DataContract]
  public class SmartSearchCriteriaDto : Dto
  {
    /// <summary>
    /// Either part may be null; nothing here checks them.
    /// </summary>
    public SmartSearchCriteriaDto( CameraDetectionAreaDto cameraDetectionAreaDto, 
                                   SearchIntervalDto searchIntervalDto )
    {
      CameraDetectionArea = cameraDetectionAreaDto;
      SearchInterval = searchIntervalDto;
    }

    [ DataMember ]
    public CameraDetectionAreaDto CameraDetectionArea { get; private set; }

    [ DataMember ]
    public SearchIntervalDto SearchInterval { get; private set; }    

    // The filters of the smart search page: smallest object height, width or area (fractions of the image) and
    // shortest duration of a hit.
    [ DataMember ]
    public double MinimumHeight { get; set; }

    [ DataMember ]
    public double MinimumWidth { get; set; }

    [ DataMember ]
    public double MinimumArea { get; set; }

    [ DataMember ]
    public int MinimumDuration { get; set; }
  }
}
