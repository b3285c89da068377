namespace Telvonex.Vehicle.Data.Communication.Model;

/// <summary>
/// Request method enum for the proxy request.
/// </summary>
public enum RequestMethod
{
    /// <summary>
    /// Keep this enum to Get and Post, because the proxy request takes only these methods.
    /// </summary>
    Get,
    Post
}
