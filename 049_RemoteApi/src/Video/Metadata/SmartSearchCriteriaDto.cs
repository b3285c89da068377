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
  }
}
