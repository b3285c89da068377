/*
 * Reports whether applying a VMD2 configuration succeeded. The one-argument constructor sets only
 * the flag, which leaves ErrorType at its enum default and ErrorMessage null. The three-argument
 * constructor chains to it and then adds the error details.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd2
{
  using System.Runtime.Serialization;
  using Common;

  [ DataContract ]
  public class Vmd2ConfigurationResultDto : Dto
  {
    public Vmd2ConfigurationResultDto( bool isSuccess )
    {
      IsSuccess = isSuccess;
    }

    public Vmd2ConfigurationResultDto( bool isSuccess, Vmd2ConfigurationResultType errorType, string errorMessage )
        : this( isSuccess )
    {
      ErrorType = errorType;
      ErrorMessage = errorMessage;
    }

    /// <summary>
    /// Private, so code outside the class cannot build an instance without giving the success flag.
    /// </summary>
    private Vmd2ConfigurationResultDto( )
    {
    }

    [ DataMember ]
    public string ErrorMessage { get; private set; }

    [ DataMember ]
    public Vmd2ConfigurationResultType ErrorType { get; private set; }

    [ DataMember ]
    public bool IsSuccess { get; private set; }
  }
}
