namespace Client.Application.DeepLinks;

/// <summary>
/// The type of a cached deep link.
/// </summary>
public enum CacheType
{
    /// <summary>
    /// No cache type.
    /// </summary>
    None = 0,

    /// <summary>
    /// A deep link to a device.
    /// </summary>
    Device = 1,

    /// <summary>
    /// A deep link to a camera.
    /// </summary>
    Camera = 2,

    /// <summary>
    /// A deep link to a view.
    /// </summary>
    View = 3,

    /// <summary>
    /// A deep link to a web page.
    /// </summary>
    WebPage = 4,
}
