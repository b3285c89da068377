/*
 * Adds no state to Exception and only forwards the usual message and inner-exception constructors,
 * plus the protected serialization constructor. Its namespace is VideoSourceHandling.Metadata, not
 * the Video.Metadata namespace of its neighbours, so catch clauses must import that namespace.
 */
namespace WindowsClientApi.VideoSourceHandling.Metadata
{
  using System;
  using System.Runtime.Serialization;

  [Serializable]
  public class MetadataXmlParseDtoException : Exception
  {
    public MetadataXmlParseDtoException()
    {      
    }

    public MetadataXmlParseDtoException( string message ) 
        : base( message )
    {      
    }

    public MetadataXmlParseDtoException( string message, 
                                         Exception exception ) 
        : base( message, exception )
    {      
    }

    // This constructor is needed for serialization.
    protected MetadataXmlParseDtoException( SerializationInfo info, 
                                            StreamingContext context )
        : base( info, context )
    {
    }
  }
}
