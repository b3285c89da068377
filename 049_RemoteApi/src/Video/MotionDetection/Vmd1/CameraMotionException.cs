/*
 * Adds no state to Exception and forwards only the usual message and inner-exception constructors,
 * plus the protected serialization constructor. Because it derives from Exception directly, catch
 * blocks for communication errors do not catch it.
 */
namespace WindowsClientApi.Video.MotionDetection.Vmd1
{
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class CameraMotionException : Exception
  {      
    public CameraMotionException( )
    {          
    }

    public CameraMotionException( string message ) 
        : base( message )
    {          
    }

    public CameraMotionException( string message, 
                                  Exception exception ) 
        : base( message, exception )
    {
    }

    // This constructor is needed for serialization.
    protected CameraMotionException( SerializationInfo info, 
                                     StreamingContext context )
        : base( info, context )
    {
    }
  }
}
