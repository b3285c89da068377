/*
 * Derives from WCF's CommunicationException rather than Exception, so any catch block for
 * CommunicationException also catches it. It adds no state and only forwards the standard message,
 * inner-exception and serialization constructors to the base class.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd1
{
  using System;
  using System.Runtime.Serialization;
  using System.ServiceModel;

  [Serializable]
  public class InvalidMotionHandleException : CommunicationException
  {
    public InvalidMotionHandleException()
    {
    }

    public InvalidMotionHandleException( string message ) 
        : base( message )
    {
    }

    public InvalidMotionHandleException( string message, 
                                         Exception exception ) 
        : base( message, exception )
    {
    }

    // This constructor is needed for serialization.
    protected InvalidMotionHandleException( SerializationInfo info, 
                                            StreamingContext context )
      : base( info, context )
    {
    }
  }
}
