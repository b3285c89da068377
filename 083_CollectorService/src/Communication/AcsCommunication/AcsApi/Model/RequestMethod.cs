namespace CollectorService.Communication.AcsCommunication.AcsApi.Model;

/// <summary>Available HTTP request methods used by AcsApiHttpClient.</summary>
public enum RequestMethod
{
    /// <summary>HTTP POST Method</summary>
    Post = 1,

    /// <summary>HTTP GET Method</summary>
    Get = 0
}
